/*
 * Shared asset that exposes the live PlotController, which assigns itself here in its Awake.
 */
using UnityEngine;
using UnityEngine.Networking;
[CreateAssetMenu(menuName = "Quests/CraeatePlotQuestsSO", fileName = "PlotQuestsSO")]

public class PlotQuestsSO : ScriptableObject
{
    public PlotController plotController;
}
