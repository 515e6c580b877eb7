// Stand-in for the Unity editor (UnityEditor.Events.UnityEventTools): how the Inspector stores persistent calls on a UnityEvent; plain.
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityEditor.Events
{
    /// <summary>
    /// Adds persistent calls (what the Inspector stores in a scene or prefab) to any UnityEvent,
    /// Button.onClick, EventTrigger entries and Dropdown.onValueChanged included. The call's target must
    /// be a UnityEngine.Object (a method group such as `panel.SetActive`, not a lambda). Persistent calls
    /// run before the runtime listeners, and Instantiate rebinds their target and their Object argument
    /// into the copy when those are inside the copied hierarchy. They pass their fixed argument (none
    /// for Void) and ignore the event's arguments.
    /// </summary>
    public static class UnityEventTools
    {

        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
            => unityEvent.AddPersistent(call, null, (d, a) => ((UnityAction)d)());

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => AddFixed(unityEvent, call, argument);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => AddFixed(unityEvent, call, argument);
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) => AddFixed(unityEvent, call, argument);
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) => AddFixed(unityEvent, call, argument);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object => AddFixed(unityEvent, call, argument);

        private static void AddFixed<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument)
            => unityEvent.AddPersistent(call, argument, (d, a) => ((UnityAction<T>)d)((T)a));
    }
}
