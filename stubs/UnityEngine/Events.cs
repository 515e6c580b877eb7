// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent; plain, renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Two kinds of calls, as in Unity. Persistent calls (what the Inspector stores; the host adds them
    /// with UnityEditor.Events.UnityEventTools) run first, in the order added, optionally with one fixed
    /// argument (bool, int, float, string or an Object) instead of the event's arguments. Runtime
    /// listeners (AddListener) run after them, in the order added. A call whose target is a destroyed Object is skipped; an
    /// exception in one call is logged and the others still run. Instantiate copies both kinds: a call
    /// whose target is an object of the copied hierarchy is rebound to the copy (also runtime
    /// method-group listeners such as `button.onClick.AddListener(panel.Show)`), and so is a persistent
    /// call's Object argument; others (lambdas, outside objects, assets) are shared as they are.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A stored Inspector call: target and method in `call`; `invoke` calls it with the fixed argument.</summary>
        internal sealed class PersistentCall
        {
            public Delegate call;
            public object argument;
            public Action<Delegate, object> invoke;
        }

        [NonSerialized] private List<Delegate> calls = new List<Delegate>();
        [NonSerialized] private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        private List<Delegate> Calls => calls ??= new List<Delegate>();
        internal List<PersistentCall> Persistent => persistentCalls ??= new List<PersistentCall>();

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }

        internal void AddPersistent(Delegate call, object argument, Action<Delegate, object> invoke)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            if (!(call.Target is Object) || call.GetInvocationList().Length != 1)
                throw new ArgumentException("Could not register callback " + call.Method.Name + " on " + call.Method.DeclaringType?.Name
                    + ": a persistent call needs a method of a UnityEngine.Object (no lambda or static method).");
            Persistent.Add(new PersistentCall { call = call, argument = argument, invoke = invoke });
        }

        private static bool Live(Delegate d) => !(d.Target is Object o) || o != null;

        protected void InvokeEach<T>(Action<T> invoke) where T : Delegate
        {
            foreach (PersistentCall p in Persistent.ToArray())
            {
                if (!Live(p.call)) continue;
                try { p.invoke(p.call, p.argument); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (Delegate d in Calls.ToArray())
            {
                if (!Live(d)) continue;
                try { invoke((T)d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            Delegate Rebind(Delegate d)
            {
                object target = d.Target, mapped = remap(target);
                return target != null && !ReferenceEquals(mapped, target) && !d.Method.IsStatic
                    ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
            }
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall p in Persistent)
                copy.Persistent.Add(new PersistentCall
                {
                    call = Rebind(p.call), invoke = p.invoke,
                    argument = p.argument is Object ? remap(p.argument) : p.argument
                });
            foreach (Delegate d in Calls) copy.Calls.Add(Rebind(d));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeEach<UnityAction>(a => a());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) => InvokeEach<UnityAction<T0>>(a => a(arg0));
    }
}
