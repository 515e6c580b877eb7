using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// The quests area's scene objects (issue 9, job 25): in the home scene Jack, the speaking object of
    /// the first story quest (questID 100, speaker Jack, as the server's plot-quests and dialogs name
    /// him). He is active at scene start (his Start waits for the PlotController) and a tap on him
    /// (an EventTrigger's PointerClick) calls InteractWithObject, which nothing in src calls (craft.md J12).
    /// </summary>
    public partial class Scenes
    {
        public const int JackQuestID = 100;
        public SpeakingObject jack;

        partial void AddQuestsContent(LevelScene level)
        {
            if (level.name != Home) return;
            GameObject go = Make.At(new GameObject("Jack", typeof(CapsuleCollider), typeof(SpeakingObject), typeof(EventTrigger)), 6, 0, -4);
            jack = go.GetComponent<SpeakingObject>();
            jack.plotQuestSO = assets.plotQuestsSO;
            jack.dialogsStorage = assets.dialogsStorage;
            jack.questID = JackQuestID;
            jack.speaker = Speaker.Jack;
            var tap = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            UnityEventTools.AddVoidPersistentListener(tap.callback, jack.InteractWithObject);
            go.GetComponent<EventTrigger>().triggers.Add(tap);
        }
    }
}
