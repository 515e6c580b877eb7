using UnityEngine;

/// <summary>
/// Collect event; itemID is matched against CollectQuest.itemID.
/// </summary>
[System.Serializable]
public class CollectQuestEventArgs : QuestEventArgs
{
    public int itemID;
    public CollectQuestEventArgs(int value, QuestType qt, int itemID) : base(value, qt)
    {
        this.itemID = itemID;
    }
}

[System.Serializable]
public class KillQuestEventArgs : QuestEventArgs
{
    public EnemyType enemyType;
    public KillQuestEventArgs(int value, QuestType qt,EnemyType et) : base(value, qt)
    {
        enemyType = et;
    }
}

/// <summary>
/// Base event data. value is the amount to add to progress, and questType selects how OnEventCall
/// handles the event.
/// </summary>
[System.Serializable]
public class QuestEventArgs : System.EventArgs
{
    public int value;
    public QuestType questType;

    public QuestEventArgs(int value, QuestType qt)
    {
        this.value = value;
        this.questType = qt;
    }
}


/// <summary>
/// Restore event; ObjectName is compared to RestoreObjectQuest.objectToRestore as an exact string.
/// </summary>
public class RestoreObjectQuestEventArgs : QuestEventArgs
{
    public string ObjectName;
    public RestoreObjectQuestEventArgs(int val, QuestType qt, string name) : base(val, qt)
    {
        ObjectName = name;
    }
}


public class SpeakQuestEventArgs : QuestEventArgs
{
    public Speaker speaker;
    public SpeakQuestEventArgs(int val, QuestType qt, Speaker speaker) : base(val, qt)
    {
        this.speaker = speaker;
    }
}

/// <summary>
/// Used for both Learn and Build events; techID is matched against technologyID.
/// </summary>
public class TechQuestEventArgs : QuestEventArgs
{
    public int techID;
    public TechQuestEventArgs(int val, QuestType qt, int techID) : base(val, qt)
    {
        this.techID = techID;
    }
}
