// Stand-in for the Unity engine (UnityEngine): Animator parameters and host-described states (events, behaviours); plain, renders nothing.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
    }

    public struct AnimatorClipInfo
    {
        private readonly AnimationClip clipValue;
        private readonly float weightValue;
        internal AnimatorClipInfo(AnimationClip clip, float weight) { clipValue = clip; weightValue = weight; }
        public AnimationClip clip => clipValue;
    }

    public struct AnimatorStateInfo
    {
        internal float speedValue;
        public float speed => speedValue;
    }

    /// <summary>An event of a state's clip: at `time` seconds the method is sent to the Animator's object.</summary>
    [Serializable]
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    /// <summary>A parameter of the animator controller with its default value (host-described with Animator.AddParameter).</summary>
    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash => Animator.StringToHash(name);
    }

    /// <summary>
    /// A state of the host-described animator graph (what an animator controller asset holds).
    /// With a `parameter` it starts when that bool is true or that trigger is set (the trigger is
    /// consumed); a state without one is the default state, playing whenever no other does. A state
    /// plays `length` seconds (× the float `speedParameter` if given); then, if `loop` and its bool is
    /// still true (default state: always), it plays again, else it ends (`hold`: it stays on its last
    /// frame, left only when another state's trigger is set). `exitWhenFalse` ends it as soon as its bool turns false.
    /// A set trigger of another state interrupts the playing one (an "any state" transition; triggers
    /// are looked at before bools); a bool state waits for the playing non-default state to end. A non-loop bool state that ended while
    /// its bool stayed true starts again only after the bool was false.
    /// </summary>
    [Serializable]
    public sealed class AnimatorState
    {
        public string name;
        public string parameter;
        public float length;
        public bool loop;
        public bool exitWhenFalse;
        public bool hold;
        public string speedParameter;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] private AnimationClip clipValue;

        public AnimationClip clip => clipValue ??= new AnimationClip { name = name, length = length, isLooping = loop };

        public AnimatorState AddEvent(float time, string functionName)
        {
            events.Add(new AnimationEvent { time = time, functionName = functionName });
            return this;
        }

        public AnimatorState AddBehaviour(StateMachineBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            return this;
        }
    }

    /// <summary>
    /// Stores parameters by name hash and plays the states added with AddState. It advances once per
    /// frame after Update and the coroutines, by Time.deltaTime × speed. A parameter reads as its
    /// controller default (AddParameter) until set, else 0/false. Disabling it (or its object) and Rebind
    /// reset its parameters to their defaults and its state, as Unity does. Events go to every script of the Animator's
    /// GameObject that has the method (no argument, or one string/float/int/Object/AnimationEvent).
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public float speed = 1f;
        public List<AnimatorState> states = new List<AnimatorState>();
        [SerializeField] private List<AnimatorControllerParameter> controllerParameters = new List<AnimatorControllerParameter>();
        [NonSerialized] private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] private readonly HashSet<int> triggers = new HashSet<int>();
        [NonSerialized] private readonly HashSet<AnimatorState> latched = new HashSet<AnimatorState>();
        [NonSerialized] private AnimatorState current;
        [NonSerialized] private float stateTime;
        [NonSerialized] private bool initialized, fresh, byTrigger, ended;
        private const float Eps = 1e-4f;   // float steps add up unevenly: times within this count as reached

        internal override void OnAttached() => Engine.Animators.Add(this);

        /// <summary>Host API: describes a state (see AnimatorState). parameter null = the default state.</summary>
        public AnimatorState AddState(string name, string parameter, float length, bool loop)
        {
            var s = new AnimatorState { name = name, parameter = parameter, length = length, loop = loop };
            states.Add(s);
            return s;
        }

        /// <summary>Host API: declares a parameter with its default value, as the controller asset would (kept by Instantiate).</summary>
        public void AddParameter(string name, float defaultValue) => AddParameter(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Float, defaultFloat = defaultValue });
        public void AddParameter(string name, int defaultValue) => AddParameter(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Int, defaultInt = defaultValue });
        public void AddParameter(string name, bool defaultValue) => AddParameter(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Bool, defaultBool = defaultValue });

        private void AddParameter(AnimatorControllerParameter p)
        {
            controllerParameters.RemoveAll(q => q.name == p.name);
            controllerParameters.Add(p);
        }

        private AnimatorControllerParameter Default(int id, AnimatorControllerParameterType type)
            => controllerParameters.Find(p => p.type == type && p.nameHash == id);

        /// <summary>Host API: the playing state, or null.</summary>
        public AnimatorState currentState { get { EnsureStarted(); return current; } }

        /// <summary>FNV-1a of the UTF-8 name: stable across runs.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) { h ^= b; h *= 16777619; }
            return (int)h;
        }

        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) ? v : triggers.Contains(id) || (Default(id, AnimatorControllerParameterType.Bool)?.defaultBool ?? false);
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : Default(id, AnimatorControllerParameterType.Float)?.defaultFloat ?? 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetInteger(int id, int value) => ints[id] = value;
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(int id) => triggers.Remove(id);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            EnsureStarted();
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(current.clip, 1f) };
        }

        public void Rebind()
        {
            floats.Clear(); ints.Clear(); bools.Clear(); triggers.Clear(); latched.Clear();
            current = null;
            initialized = false;
        }

        internal override void EngineDisable() => Rebind();

        private AnimatorStateInfo Info(AnimatorState s)
        {
            if (s == null) return default;
            return new AnimatorStateInfo { speedValue = speed };
        }

        private static bool IsDefault(AnimatorState s) => string.IsNullOrEmpty(s.parameter);
        private bool Set(AnimatorState s) => IsDefault(s) || GetBool(StringToHash(s.parameter));
        private bool Alive => !destroyed && enabledField && owner != null && owner.IsLive && owner.activeInHierarchy;

        private void EnsureStarted()
        {
            if (initialized || !Alive) return;
            initialized = true;
            Transition();
        }

        /// <summary>Picks the state to play now (see AnimatorState for the rules).</summary>
        private void Transition()
        {
            for (int guard = 0; guard < 8 && Alive; guard++)
            {
                if (current != null && current.exitWhenFalse && !IsDefault(current) && !byTrigger && !Set(current)) Exit();
                latched.RemoveWhere(s => !Set(s));
                AnimatorState next = states.Find(s => !IsDefault(s) && s != current && triggers.Contains(StringToHash(s.parameter)));
                bool interrupt = next != null;
                next ??= states.Find(s => !IsDefault(s) && s != current && !latched.Contains(s) && Set(s));
                if (next != null && (current == null || IsDefault(current) || interrupt))
                {
                    Enter(next);
                    continue;
                }
                if (current == null)
                {
                    AnimatorState def = states.Find(IsDefault);
                    if (def != null) Enter(def);
                }
                return;
            }
        }

        private void Enter(AnimatorState s)
        {
            if (current != null) Exit();
            int hash = IsDefault(s) ? 0 : StringToHash(s.parameter);
            byTrigger = !IsDefault(s) && triggers.Remove(hash);
            current = s;
            stateTime = 0f;
            fresh = true;
            ended = false;
            AnimatorStateInfo info = Info(s);
            foreach (StateMachineBehaviour b in s.behaviours.ToArray())
                if (b != null && current == s) Engine.Guard(() => b.OnStateEnter(this, info, 0));
        }

        private void Exit()
        {
            AnimatorState s = current;
            AnimatorStateInfo info = Info(s);
            current = null;
            if (s == null) return;
            foreach (StateMachineBehaviour b in s.behaviours.ToArray())
                if (b != null) Engine.Guard(() => b.OnStateExit(this, info, 0));
        }

        /// <summary>One frame: transitions, then the playing state advances and sends the events it passes.</summary>
        internal void Step(float dt)
        {
            if (!Alive) return;
            EnsureStarted();
            Transition();
            AnimatorState s = current;
            if (s == null || ended) return;
            float rate = string.IsNullOrEmpty(s.speedParameter) ? 1f : GetFloat(s.speedParameter);
            float from = stateTime, to = stateTime + Math.Max(0f, dt * rate);
            for (int loops = 0; loops < 100; loops++)
            {
                bool first = fresh;
                fresh = false;
                float end = s.length > 0 ? Math.Min(to, s.length) : 0f;
                foreach (AnimationEvent e in s.events.ToArray())
                {
                    if (current != s || !Alive) return;
                    if ((first ? e.time >= from - Eps : e.time > from + Eps) && e.time <= end + Eps)
                        Engine.SendMessage(owner, e.functionName, null, true, e);
                }
                if (current != s || !Alive) return;
                if (s.length > 0 && to < s.length - Eps) { stateTime = to; break; }
                bool again = IsDefault(s) || (s.loop && (byTrigger ? triggers.Remove(StringToHash(s.parameter)) : Set(s)));
                if (again && s.length > 0)
                {
                    to = Math.Max(0f, to - s.length);
                    from = 0f;
                    fresh = true;
                    foreach (StateMachineBehaviour b in s.behaviours.ToArray())
                        if (b != null) { AnimatorStateInfo info = Info(s); Engine.Guard(() => b.OnStateUpdate(this, info, 0)); }
                    continue;
                }
                stateTime = s.length;
                if (again) break;   // a zero-length looping state stays, sending its events once
                if (!IsDefault(s) && !byTrigger && Set(s)) latched.Add(s);
                if (s.hold) ended = true;
                else { Exit(); Transition(); }
                break;
            }
        }
    }
}
