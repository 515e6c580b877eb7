/*
 * Holds quest definitions as pairs of type name and JSON, so one list can store several Quest
 * subclasses, and rebuilds the live quests list from them. LoadData creates each quest by
 * reflection and fills it from its JSON, and SaveData does the reverse. UpdateData replaces the
 * pairs from a JSON document and reloads. Each LoadData call replaces the quests list with fresh
 * objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Quests/CreateQuestsStorage", fileName = "QuestsStorage")]
[Serializable]
public class QuestStorage : ScriptableObject
{
    public ItemsStorage itemsStorage;

    public List<QuestData> QuestDataList = new List<QuestData>();

    public List<Quest> quests = new List<Quest>();
    [Serializable]
    public struct QuestData
    {
        public string Type;
        public string Json;

        public QuestData(string type, string json)
        {
            Type = type;
            Json = json;
        }

        public bool IsValid()
        {
            // LoadData skips entries that fail this check instead of stopping.
            return !string.IsNullOrEmpty(Type) && !string.IsNullOrEmpty(Json);
        }
    }
    [Serializable]
    public struct AllQuestsData
    {
        public List<QuestData> allQuestsData;
    }
    public void LoadData()
    {
        quests = new List<Quest>();

        foreach (QuestData qd in QuestDataList)
        {
            if (!qd.IsValid())
            {
                continue;
            }
            // SaveData writes assembly-qualified names, which Type.GetType can resolve.
            Type questType = Type.GetType(qd.Type);
            Quest quest = (Quest)Activator.CreateInstance(questType);
            JsonUtility.FromJsonOverwrite(qd.Json, quest);
            quests.Add(quest);
        }
    }

    public void SaveData()
    {
        QuestDataList = new List<QuestData>();

        foreach (var quest in quests)
        {
            var type = quest.GetType().AssemblyQualifiedName;
            var json = JsonUtility.ToJson(quest);
            QuestDataList.Add(new QuestData(type, json));
        }
    }

    public void UpdateData(string json)
    {
        var allQuestsData = JsonUtility.FromJson<AllQuestsData>(json);
        QuestDataList = allQuestsData.allQuestsData;
        LoadData();
    }
}
