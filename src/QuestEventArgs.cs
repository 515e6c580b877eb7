/*
 * Event payloads read by PlayerQuestsController.OnEventCall. questType picks the quest kind, value
 * is the progress to add, and each subclass adds the key a quest must match: item ID, enemy type,
 * technology ID, object name or speaker.
 */
using UnityEngine;

[System.Serializable]
public class CollectQuestEventArgs : QuestEventArgs
{
    public int itemID;
    public CollectQuestEventArgs(int value, QuestType questType, int itemID) : base(value, questType)
    {
        this.itemID = itemID;
    }
}

[System.Serializable]
public class KillQuestEventArgs : QuestEventArgs
{
    public EnemyType enemyType;
    public KillQuestEventArgs(int value, QuestType questType,EnemyType enemyType) : base(value, questType)
    {
        this.enemyType = enemyType;
    }
}

[System.Serializable]
public class QuestEventArgs : System.EventArgs
{
    /// <summary>
    /// Added to every matching quest's progress without clamping, so progress can exceed countToDo.
    /// </summary>
    public int value;
    public QuestType questType;

    public QuestEventArgs(int value, QuestType questType)
    {
        this.value = value;
        this.questType = questType;
    }
}


public class RestoreObjectQuestEventArgs : QuestEventArgs
{
    /// <summary>
    /// Compared with RestoreObjectQuest.objectToRestore by exact string equality.
    /// </summary>
    public string ObjectName;
    public RestoreObjectQuestEventArgs(int value, QuestType questType, string name) : base(value, questType)
    {
        ObjectName = name;
    }
}


public class SpeakQuestEventArgs : QuestEventArgs
{
    public Speaker speaker;
    public SpeakQuestEventArgs(int value, QuestType questType, Speaker speaker) : base(value, questType)
    {
        this.speaker = speaker;
    }
}

public class TechQuestEventArgs : QuestEventArgs
{
    public int techID;
    public TechQuestEventArgs(int value, QuestType questType, int techID) : base(value, questType)
    {
        this.techID = techID;
    }
}
