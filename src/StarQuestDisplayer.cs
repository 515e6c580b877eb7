/*
 * Draws one quest card with its reward sprite, progress bar, localized name and description and a
 * done highlight. Every lookup goes through delegates set by the owner, and a click on a finished
 * quest raises getRewardEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public delegate string GetLocalizedString(string name);

public class StarQuestDisplayer : MonoBehaviour, IPointerClickHandler
{
    public Image sliderImage;
    public Image rewardImage;
    public Image highlightIfDone;
    public Text questName;
    public Text questDescription;
    public Text progressText;

    public QuestController quest;

    public event GetBoxSpriteDelegate getBoxSpriteEvent;
    public event GetBoxSpriteDelegate getHighlightSpriteEvent;

    public event GetLocalizedString getlocalizedName;
    public event GetLocalizedString getlocalizedDesc;

    public event GetBoxSpriteDelegate getSpriteEvent;
    public event EventHandler getRewardEvent;
    private void OnEnable()
    {
        // Enabling redraws only when a quest is assigned.
        if (quest == null || quest.quest == null)
        {
            return;
        }
        DisplayQuest();
    }

    public void DisplayQuest()
    {
        // Drawing is skipped until every delegate that it calls has a subscriber.
        if (quest.quest == null || getBoxSpriteEvent == null || getHighlightSpriteEvent == null
            || getlocalizedName == null || getlocalizedDesc == null)
        {
            return;
        }

        rewardImage.sprite = getBoxSpriteEvent(quest.quest.rewardID);
        // The float casts avoid integer division: progress 3 of 5 fills 0.6 of the bar rather than
        // 0, and the text below reads "3/5".
        sliderImage.fillAmount = (float)quest.progress / (float)quest.quest.countToDo;

        questName.text = getlocalizedName(quest.quest.name);
        questDescription.text = getlocalizedDesc(quest.quest.name);

        if (quest.IsDone)
        {
            // A finished quest shows "Done" and a highlight sprite looked up by the same reward
            // id.
            progressText.text = "Done";
            highlightIfDone.gameObject.SetActive(true);
            highlightIfDone.sprite = getHighlightSpriteEvent(quest.quest.rewardID);
        }
        else
        {
            progressText.text = quest.progress.ToString() + "/" + quest.quest.countToDo.ToString();
            highlightIfDone.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks on unfinished quests do nothing; a finished one notifies the subscriber, if there
        // is one.
        if (!quest.IsDone)
        {
            return;
        }

        if (getRewardEvent != null)
        {
            getRewardEvent(this, new EventArgs());
        }
    }
}
