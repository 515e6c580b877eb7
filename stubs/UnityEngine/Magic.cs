// Stand-in for the Unity engine (UnityEngine): finds and calls the magic methods of scripts (cached per type); plain, renders nothing.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The magic methods of one script type, found by name on the type or any base class below the
    /// engine's own classes (public or private; the most derived declaration wins), compiled to
    /// delegates once per type.
    /// </summary>
    internal sealed class Magic
    {
        private static readonly ConcurrentDictionary<Type, Magic> cache = new ConcurrentDictionary<Type, Magic>();

        public readonly Action<object> Awake, OnEnable, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
        public readonly Action<object> OnPreRender, OnPostRender;
        public readonly Func<object, object> Start;   // returns an IEnumerator when Start is a coroutine
        public readonly Action<object, bool> OnApplicationPause, OnApplicationFocus;
        public readonly Action<object, Collider> OnTriggerEnter;

        public static Magic For(Type type) => cache.GetOrAdd(type, t => new Magic(t));

        /// <summary>
        /// The constructor looks up only these fourteen magic methods. Unity also calls others,
        /// such as OnTriggerExit, OnCollisionEnter and OnGUI, and this lookup never searches for
        /// them.
        /// </summary>
        private Magic(Type type)
        {
            Awake = Find0(type, "Awake");
            OnEnable = Find0(type, "OnEnable");
            Update = Find0(type, "Update");
            FixedUpdate = Find0(type, "FixedUpdate");
            LateUpdate = Find0(type, "LateUpdate");
            OnDisable = Find0(type, "OnDisable");
            OnDestroy = Find0(type, "OnDestroy");
            OnApplicationQuit = Find0(type, "OnApplicationQuit");
            OnPreRender = Find0(type, "OnPreRender");
            OnPostRender = Find0(type, "OnPostRender");
            OnApplicationPause = Find1<bool>(type, "OnApplicationPause");
            OnApplicationFocus = Find1<bool>(type, "OnApplicationFocus");
            OnTriggerEnter = Find1<Collider>(type, "OnTriggerEnter");
            MethodInfo start = FindMethod(type, "Start", Type.EmptyTypes);
            if (start != null)
            {
                var target = Expression.Parameter(typeof(object));
                Expression call = Expression.Call(Expression.Convert(target, start.DeclaringType), start);
                call = start.ReturnType == typeof(void)
                    ? Expression.Block(call, Expression.Constant(null, typeof(object)))
                    : Expression.Convert(call, typeof(object));
                Start = Expression.Lambda<Func<object, object>>(call, target).Compile();
            }
        }

        internal static bool IsEngineBase(Type t)
            => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
               || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameters, null);
                if (m != null && !m.IsGenericMethodDefinition) return m;
            }
            return null;
        }

        private static Action<object> Find0(Type type, string name)
        {
            MethodInfo m = FindMethod(type, name, Type.EmptyTypes);
            if (m == null) return null;
            var target = Expression.Parameter(typeof(object));
            return Expression.Lambda<Action<object>>(Expression.Call(Expression.Convert(target, m.DeclaringType), m), target).Compile();
        }

        private static Action<object, T> Find1<T>(Type type, string name)
        {
            MethodInfo m = FindMethod(type, name, new[] { typeof(T) });
            if (m == null) return null;
            var target = Expression.Parameter(typeof(object));
            var arg = Expression.Parameter(typeof(T));
            return Expression.Lambda<Action<object, T>>(Expression.Call(Expression.Convert(target, m.DeclaringType), m, arg), target, arg).Compile();
        }

        /// <summary>
        /// A method by name taking no argument or one argument that the value fits (SendMessage and
        /// animation events); null when the type has none.
        /// </summary>
        internal static MethodInfo FindReceiver(Type type, string name, Type[] argTypes)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                if (candidates.Length == 0) continue;
                foreach (Type a in argTypes)
                    foreach (MethodInfo m in candidates)
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 1 && (a == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(a))) return m;
                    }
                return candidates.FirstOrDefault(m => m.GetParameters().Length == 0) ?? candidates[0];
            }
            return null;
        }

        /// <summary>Calls a method that may be a coroutine body; unwraps reflection's exception wrapper.</summary>
        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
