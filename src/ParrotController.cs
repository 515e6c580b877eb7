/*
 * Shows the parrot only while the plot's current quest is done, rechecking on every quest change;
 * a click on it asks the plot controller to grant the reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ParrotController : MonoBehaviour, IPointerClickHandler
{
    public PlotQuestsSO plotQuestsSO;

    public void Start()
    {
        StartCoroutine(InitQuests());
    }

    public IEnumerator InitQuests()
    {
        // The plot controller may still be null at Start, so it is polled once per physics step.
        while (plotQuestsSO.plotController == null)
        {
            yield return new WaitForFixedUpdate();
        }

        // The handler stays subscribed while the parrot is hidden, so a quest change later can
        // show it again.
        plotQuestsSO.plotController.OnQuestChangeEvent += ShowParrotFunc;
        ShowParrot();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        plotQuestsSO.plotController.GetReward();
    }

    public void ShowParrotFunc(object sender, System.EventArgs args)
    {
        ShowParrot();
    }

    public void ShowParrot()
    {
        if (plotQuestsSO.plotController.currentQuest == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(plotQuestsSO.plotController.currentQuest.IsDone);
    }
}
