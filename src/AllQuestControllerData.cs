/*
 * Serializable save records for quests: each entry pairs a quest ID with JSON controller data,
 * grouped per player into star, plot and other quests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class QuestControllerData
{
    public string questControllerData;
    public int questID;

}

[System.Serializable]
public class AllQuestControllersData
{
    public string googleID;
    public QuestControllerData starQuest;
    public QuestControllerData plotQuest;
    public List<QuestControllerData> questsData;
}
