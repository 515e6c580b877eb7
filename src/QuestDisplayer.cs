/*
 * Shows one quest entry in the UI. When the object is enabled with a quest assigned, DisplayQuest
 * fills the target icon, progress bar, reward icon, localized name and description, star count and
 * progress label from the QuestController. Sprites and text come from handler events that the
 * owner must subscribe before DisplayQuest runs. Clicking a finished quest raises getRewardEvent
 * so the owner can grant the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
[System.Serializable]
public class QuestDisplayer : MonoBehaviour, IPointerClickHandler
{
	public event GetItemSpriteDelegate getItemSpriteEvent;
	public event GetEnemySpriteDelegate getEnemySpriteEvent;
	public event GetBoxSpriteDelegate getBoxSpriteEvent;
	public event GetBoxSpriteDelegate getBuildSpriteEvent;
	public event GetBoxSpriteDelegate getHighlightSpriteEvent;
	public event GetLocalizedString getlocalizedName;
	public event GetLocalizedString getlocalizedDesc;
	public event EventHandler getRewardEvent;

	public Image targetImage;
	public Image sliderImage;
	public Image rewardImage;
	public Image highlightIfDone;
	public Text questName;
	public Text questDescription;
	public Text starReward;
	public Text progressText;

	public QuestController quest;

	void OnEnable()
	{
		// Both checks let the object be enabled before a quest is assigned, without drawing
		// anything.
		if(quest != null && quest.quest != null)
		{
			DisplayQuest();
		}
	}

	public void DisplayQuest()
	{
		if(quest.quest == null)
		{
			// A controller with no quest data removes the whole entry rather than drawing it
			// empty.
			Destroy(this.gameObject);
		}
		else
		{
			// Types are compared exactly, so a subclass of a listed quest type matches no branch
			// and keeps the previous target sprite.
			if (quest.quest.GetType() == typeof(CollectQuest))
			{
				targetImage.sprite = getItemSpriteEvent(((CollectQuest)quest.quest).itemID);
			}
			else if (quest.quest.GetType() == typeof(KillQuest))
			{
				targetImage.sprite = getEnemySpriteEvent(((KillQuest)quest.quest).enemy.ToString());
			}
			else if (quest.quest.GetType() == typeof(CraftQuest))
			{
				targetImage.sprite = getItemSpriteEvent(((CraftQuest)quest.quest).itemID);
			}
			else if (quest.quest.GetType() == typeof(LearnTechnologyQuest))
			{
				targetImage.sprite = getBuildSpriteEvent(((LearnTechnologyQuest)quest.quest).technologyID);
			}
			else if (quest.quest.GetType() == typeof(BuildTechnologyQuest))
			{
				targetImage.sprite = getBuildSpriteEvent(((BuildTechnologyQuest)quest.quest).technologyID);
			}
			else if(quest.quest.GetType() == typeof(OpenCrateQuest))
			{
				targetImage.sprite = getBoxSpriteEvent(4);
			}
			else if (quest.quest.GetType() == typeof(SpeakQuest))
			{
				targetImage.sprite = getBoxSpriteEvent(101);
				
			}
			else if (quest.quest.GetType() == typeof(RestoreObjectQuest))
			{
				targetImage.sprite = getBoxSpriteEvent(101);
			}

			// Fill fraction of the bar; for example, progress 3 with countToDo 4 gives 0.75.
			sliderImage.fillAmount = (float) quest.progress / (float) quest.quest.countToDo;
			rewardImage.sprite = getBoxSpriteEvent(quest.quest.rewardID);

			questName.text = getlocalizedName(quest.quest.name);
			// Name and description are both looked up by the quest name; the two handlers tell
			// them apart.
			questDescription.text = getlocalizedDesc(quest.quest.name);
			starReward.text = quest.quest.starPoints.ToString();
			if (quest.IsDone)
			{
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
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (quest.IsDone)
		{
			// The reward is only offered once the quest is done; with no subscriber, the click
			// does nothing.
			if (getRewardEvent != null)
			{
				getRewardEvent(this, new EventArgs());
			}
		}
	}
}
