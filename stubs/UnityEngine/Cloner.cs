// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy and the serializer's default values; plain, renders nothing.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Copies objects the way Unity's serializer does for Instantiate. Serialized fields of game types:
    /// public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type
    /// (primitives, enums, strings, engine structs, engine objects, [Serializable] classes and structs,
    /// arrays and List&lt;T&gt; of those, UnityEvents). Engine types copy all their fields except
    /// [NonSerialized] ones. Engine-object references into the copied hierarchy are remapped to the
    /// copies; others (assets, outside objects) are shared. [Serializable] class values and lists are
    /// copied by value under their declared type; a null one becomes a default value ("" / empty / new).
    /// UnityEvent listeners whose target is inside the hierarchy are rebound to the copy.
    /// </summary>
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) => t.Assembly == engineAssembly;

        /// <summary>The serialized fields of a type, base classes first, stopping at the engine's base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type) => fieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (Type c = t; c != null && !Magic.IsEngineBase(c) && c != typeof(StateMachineBehaviour) && c != typeof(ValueType); c = c.BaseType)
                chain.Insert(0, c);
            var list = new List<FieldInfo>();
            foreach (Type c in chain)
                foreach (FieldInfo f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !IsEngineType(c)) continue;
                    if (IsEngineType(c) ? true : (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType, 0))
                        list.Add(f);
                }
            return list.ToArray();
        });

        internal static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return !t.IsAbstract;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType(), depth);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0], depth);
            return IsSerializableClass(t);
        }

        private static bool IsElementType(Type e, int depth)
            => !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e, depth + 1);

        /// <summary>A [Serializable] class or struct of the game or the engine (not abstract, not a delegate, no system type).</summary>
        internal static bool IsSerializableClass(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.IsPrimitive || t.IsPointer || t.IsGenericTypeDefinition) return false;
            if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t)) return false;   // DateTime, Dictionary, delegates…
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsEngineType(t));
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.Construct(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).owner;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                GameObject copy = CloneTree(source, map, parent == null ? Engine.TargetScene() : parent.owner.sceneData);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transformComponent, st = source.transformComponent;
                if (parent != null)
                {
                    t.parentTransform = parent;
                    parent.children.Add(t);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent == null || worldSpace)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                if (copy.IsLive && copy.activeInHierarchy) Engine.RequestActivate(copy);
                return (Object)map[original];
            }
            var clone = (Object)NewInstance(original.GetType());
            CopyFields(original, clone, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = clone }, 0);
            clone.name = original.name + "(Clone)";
            if (clone is ScriptableObject so) Engine.ScriptableCreated(so);
            return clone;
        }

        /// <summary>Creates the copies of the hierarchy (no callbacks), then copies every component's fields.</summary>
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, SceneData scene)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject Create(GameObject src, Transform parent)
            {
                var go = new GameObject(src.name, src.transformComponent is RectTransform, scene) { tag = src.tag, layer = src.layer };
                go.SetActiveRaw(src.activeSelf);
                map[src] = go;
                map[src.transformComponent] = go.transformComponent;
                pairs.Add((src.transformComponent, go.transformComponent));
                if (parent != null)
                {
                    go.transformComponent.parentTransform = parent;
                    parent.children.Add(go.transformComponent);
                }
                foreach (Component c in src.components)
                {
                    if (c is Transform || c.destroyed) continue;
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = copy;
                    pairs.Add((c, copy));
                    Engine.Attach(go, copy);
                    if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                }
                foreach (Transform child in src.transformComponent.children)
                    if (!child.destroyed) Create(child.owner, go.transformComponent);
                return go;
            }
            GameObject root = Create(source, null);
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map, 0);
            return root;
        }

        internal static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth, IsEngineType(f.DeclaringType)));
        }

        private static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth, bool engineField)
        {
            if (v == null) return engineField ? null : DefaultValue(declared, depth);
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is UnityEventBase ev) return ev.CloneRemapped(target => target != null && map.TryGetValue(target, out object m2) ? m2 : target);
            if (depth >= MaxDepth) return engineField ? v : null;
            if (t.IsArray)
            {
                var src = (Array)v;
                Type et = t.GetElementType();
                var arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), et, map, depth + 1, engineField), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, et, map, depth + 1, engineField));
                return list;
            }
            if (t.IsValueType && IsEngineType(t)) return v;
            if (IsSerializableClass(t) || engineField && IsEngineType(t) && !t.IsAbstract && t.IsClass)
            {
                Type make = engineField || declared.IsAbstract || !declared.IsAssignableFrom(t) ? t : declared;
                object copy = NewInstance(make);
                CopyFields(v, copy, make, map, depth + 1);
                return copy;
            }
            return v;
        }

        /// <summary>What the serializer gives a missing value: "" for strings, empty arrays/lists, new [Serializable] objects.</summary>
        internal static object DefaultValue(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (depth >= MaxDepth || typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) return Activator.CreateInstance(t, true);
            if (IsSerializableClass(t) && !t.IsValueType)
            {
                object o = NewInstance(t);
                FillDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        /// <summary>Gives the null serialized fields of a new component or asset their default values (as AddComponent does in Unity).</summary>
        internal static void FillDefaults(object obj) => FillDefaults(obj, 0);

        private static void FillDefaults(object obj, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                object v = f.GetValue(obj);
                if (v == null) f.SetValue(obj, DefaultValue(f.FieldType, depth));
                else if (!f.FieldType.IsValueType && IsSerializableClass(v.GetType()) && !(v is Object)) FillDefaults(v, depth + 1);
            }
        }
    }
}
