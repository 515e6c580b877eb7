// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, tags, scenes); plain, renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal SceneData sceneData;       // null: a prefab (asset) or an object being torn down
        [NonSerialized] internal bool isPrefabRoot;
        [NonSerialized] internal bool dying;
        [NonSerialized] private bool activeSelfField = true;
        [NonSerialized] private string tagField = "Untagged";
        [NonSerialized] private int layerField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Array.Empty<Type>()) { }

        public GameObject(string name, params Type[] components)
        {
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            Init(name, rect, Engine.TargetScene());
            foreach (Type t in components ?? Array.Empty<Type>())
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            Engine.RequestActivate(this);
        }

        internal GameObject(string name, bool rectTransform, SceneData scene) => Init(name, rectTransform, scene);

        private void Init(string name, bool rectTransform, SceneData scene)
        {
            this.name = name ?? "";
            sceneData = scene;
            transformComponent = rectTransform ? new RectTransform() : new Transform();
            Engine.Attach(this, transformComponent);
            Engine.GameObjects.Add(this);
        }

        /// <summary>Live: not destroyed and in a loaded scene (prefabs are not live).</summary>
        internal bool IsLive => !destroyed && !dying && sceneData != null && sceneData.loaded;

        public GameObject gameObject => this;

        public Transform transform
        {
            get { ThrowIfDestroyed(); return transformComponent; }
        }

        public string tag
        {
            get => tagField;
            // Any non-empty string is accepted as a tag in this stub, unlike Unity, which throws
            // when the tag is not defined in the project's tag list.
            set => tagField = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// A plain string comparison in this stub, so an undefined tag just gives false, unlike
        /// Unity, which logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => tagField == tag;

        public int layer
        {
            get => layerField;
            set
            {
                if (value < 0 || value > 31) throw new ArgumentException("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                layerField = value;
            }
        }

        public bool activeSelf => activeSelfField;
        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active => activeInHierarchy;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || dying || sceneData == null) return false;
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public Scene scene => new Scene(sceneData == null ? 0 : sceneData.handle);

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
            else if (!wasActive && activeInHierarchy) Engine.RequestActivate(this);
        }

        internal void SetActiveRaw(bool value) => activeSelfField = value;

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent: '" + componentType + "' is not a concrete Component type.");
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
                    Engine.SwapToRectTransform(this);
                return transformComponent;
            }
            // [DisallowMultipleComponent] is not checked in this stub, so a second component of
            // such a type is added, unlike Unity, which refuses to add it.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            Cloner.FillDefaults(c);
            if (IsLive && activeInHierarchy) Engine.RequestActivateComponent(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            ThrowIfDestroyed();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type)
        {
            ThrowIfDestroyed();
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
            => CollectInChildren(type, includeInactive, true).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => CollectInChildren(typeof(T), includeInactive, false).Cast<T>().ToArray();

        /// <summary>Depth-first, the object's own components first; inactive objects only when asked.</summary>
        private List<Component> CollectInChildren(Type type, bool includeInactive, bool firstOnly)
        {
            ThrowIfDestroyed();
            var found = new List<Component>();
            void Walk(GameObject go)
            {
                if (!includeInactive && !go.activeInHierarchy) return;
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) { found.Add(c); if (firstOnly) return; }
                foreach (Transform child in go.transformComponent.children)
                {
                    if (firstOnly && found.Count > 0) return;
                    Walk(child.gameObject);
                }
            }
            Walk(this);
            return found;
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
            => CollectInParent(type, includeInactive).FirstOrDefault();

        /// <summary>This object and its ancestors; like Unity, inactive objects are skipped unless asked.</summary>
        private List<Component> CollectInParent(Type type, bool includeInactive)
        {
            ThrowIfDestroyed();
            var found = new List<Component>();
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        public void SendMessage(string methodName, object value = null) => Engine.SendMessage(this, methodName, value, true);

        // ---- finding ----
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>Active objects of the loaded scenes carrying the tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            if (tag == null) throw new ArgumentNullException(nameof(tag));
            // An undefined tag gives an empty array in this stub, unlike Unity, which throws for a
            // tag that is not defined.
            return Engine.GameObjects.Where(g => g.IsLive && g.tagField == tag && g.activeInHierarchy).ToArray();
        }

        /// <summary>An active object by name, or by a path "a/b" from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.GameObjects.ToArray())
            {
                if (!g.IsLive || !g.activeInHierarchy || g.name != parts[^1]) continue;
                Transform t = g.transformComponent;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentTransform;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && (!name.StartsWith("/") || t.parentTransform == null)) return g;
            }
            return null;
        }
    }
}
