// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, ScriptableObject, StateMachineBehaviour; plain, renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject
        {
            get { ThrowIfDestroyed(); return owner; }
        }

        public Transform transform
        {
            get { ThrowIfDestroyed(); return owner?.transformComponent; }
        }

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        /// <summary>Called by the engine when this component joins its object (registries).</summary>
        internal virtual void OnAttached() { }
        /// <summary>Engine-side enable/disable for built-in behaviours (MonoBehaviours use their magic methods).</summary>
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledField = true;
        [NonSerialized] internal bool enableCalled;    // OnEnable ran and OnDisable has not (yet)

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledField && owner != null && owner.activeInHierarchy;
    }

    /// <summary>
    /// A game script. The engine finds its magic methods (Awake, OnEnable, Start, FixedUpdate, Update,
    /// LateUpdate, OnDisable, OnDestroy, OnApplicationPause/Focus/Quit, OnTriggerEnter, OnPreRender/OnPostRender) by
    /// reflection, public or private, on any class of its hierarchy.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly Magic magic;
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public MonoBehaviour() => magic = Magic.For(GetType());

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Coroutines.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) Coroutines.Stop(co);
        }
    }

    /// <summary>
    /// A data asset. CreateInstance (and a plain `new`, after the field initializers) run Awake then
    /// OnEnable, unless the object is made inside EngineHost.Build, where they run when the build ends.
    /// </summary>
    public class ScriptableObject : Object
    {
        [NonSerialized] internal readonly Magic magic;
        [NonSerialized] internal bool awoken, enableCalled;
        [ThreadStatic] internal static bool suppressCallbacks;

        public ScriptableObject()
        {
            magic = Magic.For(GetType());
            if (!suppressCallbacks) Engine.ScriptableCreated(this);
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            ScriptableObject so = Construct(type);
            Cloner.FillDefaults(so);
            Engine.ScriptableCreated(so);
            return so;
        }

        /// <summary>Makes the instance without running the creation callbacks.</summary>
        internal static ScriptableObject Construct(Type type)
        {
            bool old = suppressCallbacks;
            suppressCallbacks = true;
            try { return (ScriptableObject)Activator.CreateInstance(type, true); }
            finally { suppressCallbacks = old; }
        }
    }

    /// <summary>Called by the Animator around the states the host describes (see Animator.AddState).</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
