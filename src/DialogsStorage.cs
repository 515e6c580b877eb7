/*
 * An editor-created asset holding two dialog lists; PlotController searches beginQuestDialogs by
 * questID and by id -1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Quests/CreateDialogsStorage", fileName = "DialogsStorage")]
[System.Serializable]
public class DialogsStorage : ScriptableObject
{
    public List<Dialog> beginQuestDialogs = new List<Dialog>();
    public List<Dialog> AdditionalDialogs = new List<Dialog>();
}
