/*
 * Pairs a quest definition with the player's progress on it. The quest counts as done once
 * progress reaches countToDo, and clearing drops both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class QuestController
{
    public Quest quest;

    public int progress;
    public void Draw()
    {
    }

    public void CheckChanges()
    {
    }

    public void CompleteQuest()
    {
        progress = quest.countToDo;
    }

    public bool IsDone => quest == null ? false : quest.countToDo <= progress;
    public int QuestID => quest == null ? -1 : quest.questID;

    public void ClearQuest()
    {
        this.quest = null;
        this.progress = 0;
    }
}
