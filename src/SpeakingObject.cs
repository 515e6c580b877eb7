/*
 * Shows a speaking object only while the plot controller's current quest matches its questID.
 * Start polls once per physics step until the plot controller is registered on the shared asset,
 * then subscribes to quest changes and forwards this object's interact event to the controller.
 * Interacting shows the matching extra dialog and raises a Speak quest event for this speaker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpeakingObject : MonoBehaviour
{
    public PlotQuestsSO plotQuestSO;
    public DialogsStorage dialogsStorage;
    public int questID;
    public Speaker speaker;

    event EventHandler OnInteractQuest;

    private void Start()
    {
        StartCoroutine(CheckQuest());
    }

    private IEnumerator CheckQuest()
    {
        while (plotQuestSO.plotController == null)
        {
            yield return new WaitForFixedUpdate();
        }
        plotQuestSO.plotController.OnQuestChangeEvent += OnPlayerQuestComplete;
        OnInteractQuest += plotQuestSO.plotController.OnEventCall;
        CheckActivation();
    }

    private void CheckActivation()
    {
        bool isActiveNow = questID == plotQuestSO.plotController.currentQuest.QuestID;
        // Deactivating does not remove the quest-change subscription, so the object turns itself
        // back on when its quest becomes current.
        gameObject.SetActive(isActiveNow);
    }
    
    public void OnPlayerQuestComplete(object sender, EventArgs args)
    {
        CheckActivation();
    }
    
    public void InteractWithObject()
    {
        plotQuestSO.plotController.ShowDialog(dialogsStorage.AdditionalDialogs.FirstOrDefault(dialog => dialog.questID == questID));
        OnInteractQuest.Invoke(this, new SpeakQuestEventArgs(1, QuestType.Speak, speaker));
    }
}
