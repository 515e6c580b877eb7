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
    /// run before the runtime listeners, survive RemoveAllListeners, and Instantiate rebinds their target
    /// and their Object argument into the copy when those are inside the copied hierarchy.
    /// The Void/Bool/Int/Float/String/Object forms pass their fixed argument and ignore the event's
    /// arguments; AddPersistentListener passes the event's arguments (a "dynamic" call).
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call, null, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistent(call, null, null);
        public static void AddPersistentListener<T0, T1>(UnityEvent<T0, T1> unityEvent, UnityAction<T0, T1> call) => unityEvent.AddPersistent(call, null, null);
        public static void AddPersistentListener<T0, T1, T2>(UnityEvent<T0, T1, T2> unityEvent, UnityAction<T0, T1, T2> call) => unityEvent.AddPersistent(call, null, null);
        public static void AddPersistentListener<T0, T1, T2, T3>(UnityEvent<T0, T1, T2, T3> unityEvent, UnityAction<T0, T1, T2, T3> call) => unityEvent.AddPersistent(call, null, null);

        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
            => unityEvent.AddPersistent(call, null, (d, a) => ((UnityAction)d)());

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => AddFixed(unityEvent, call, argument);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => AddFixed(unityEvent, call, argument);
        public static void AddFloatPersistentListener(UnityEventBase unityEvent, UnityAction<float> call, float argument) => AddFixed(unityEvent, call, argument);
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) => AddFixed(unityEvent, call, argument);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object => AddFixed(unityEvent, call, argument);

        private static void AddFixed<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument)
            => unityEvent.AddPersistent(call, argument, (d, a) => ((UnityAction<T>)d)((T)a));

        /// <summary>Removes the persistent call at the index.</summary>
        public static void RemovePersistentListener(UnityEventBase unityEvent, int index) => unityEvent.Persistent.RemoveAt(index);

        /// <summary>Removes the persistent calls to this method of this target.</summary>
        public static void RemovePersistentListener(UnityEventBase unityEvent, UnityAction call) => RemoveMatching(unityEvent, call);
        public static void RemovePersistentListener<T0>(UnityEventBase unityEvent, UnityAction<T0> call) => RemoveMatching(unityEvent, call);

        private static void RemoveMatching(UnityEventBase unityEvent, Delegate call)
            => unityEvent.Persistent.RemoveAll(p => ReferenceEquals(p.call.Target, call.Target) && p.call.Method == call.Method);
    }
}
