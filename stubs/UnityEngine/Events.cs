// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent; plain, renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Listeners run in the order added; an exception in one is logged and the others still run.
    /// The host adds with AddListener what the Inspector would have set. Instantiate copies the
    /// listeners: one whose target is an object of the copied hierarchy is rebound to the copy
    /// (method-group listeners such as `button.onClick.AddListener(panel.Show)`); others (lambdas,
    /// outside objects) are shared as they are.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> calls = new List<Delegate>();

        private List<Delegate> Calls => calls ??= new List<Delegate>();

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        protected void RemoveCall(Delegate d) => Calls.RemoveAll(c => c.Equals(d));
        public void RemoveAllListeners() => Calls.Clear();
        public int GetPersistentEventCount() => 0;
        internal int ListenerCount => Calls.Count;

        protected void InvokeEach<T>(Action<T> invoke) where T : Delegate
        {
            foreach (Delegate d in Calls.ToArray())
            {
                try { invoke((T)d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in Calls)
            {
                object target = d.Target, mapped = remap(target);
                if (target != null && !ReferenceEquals(mapped, target) && !d.Method.IsStatic)
                    copy.Calls.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                else copy.Calls.Add(d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeEach<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeEach<UnityAction<T0>>(a => a(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeEach<UnityAction<T0, T1>>(a => a(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeEach<UnityAction<T0, T1, T2>>(a => a(arg0, arg1, arg2));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeEach<UnityAction<T0, T1, T2, T3>>(a => a(arg0, arg1, arg2, arg3));
    }
}
