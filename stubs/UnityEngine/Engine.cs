// Stand-in for the Unity engine (UnityEngine): the engine core (registries, lifecycle, destroy, frame loop); plain, renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The world and its frame loop. One frame (EngineHost.Frame):
    ///  1. time advances (Time.deltaTime = FrameTime × timeScale);
    ///  2. web requests sent in earlier frames finish (the host waits for them);
    ///  3. scene loads/unloads advance or activate;
    ///  4. Start of scripts enabled since the last pass;
    ///  5. FixedUpdate (as many steps of fixedDeltaTime as scaled time allows: one per frame at scale 1),
    ///     each followed by the coroutines waiting on WaitForFixedUpdate;
    ///  6. Start again (scripts enabled during FixedUpdate), then Update;
    ///  7. coroutines (yield null, WaitForSeconds, async operations, WWW, nested coroutines);
    ///  8. NavMeshAgents move, then Animators advance (states, events, behaviours);
    ///  9. EngineHost.Updating (plug-ins), LateUpdate, cameras "render" (OnPreRender/OnPostRender, see Camera),
    ///     coroutines waiting on WaitForEndOfFrame;
    /// 10. due Destroy calls run (OnDisable, then OnDestroy).
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Animator> Animators = new List<Animator>();
        internal static readonly List<NavMeshAgent> Agents = new List<NavMeshAgent>();
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Camera> Cameras = new List<Camera>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        private static readonly List<object> deferred = new List<object>();
        private static int deferDepth;
        private static bool dirty, inFrame;
        /// <summary>True while EngineHost.Reset stops the old world (its web requests are not sent).</summary>
        internal static bool TearingDown;

        // ---- scenes (SceneManager and EngineHost work on these) ----
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        internal static SceneData ActiveScene, BuildingScene;
        private static int nextSceneHandle;

        internal static SceneData NewScene(string name)
        {
            var s = new SceneData { handle = ++nextSceneHandle, name = name, loaded = true };
            Scenes.Add(s);
            return s;
        }

        internal static SceneData TargetScene()
        {
            if (BuildingScene != null && BuildingScene.loaded) return BuildingScene;
            if (ActiveScene == null || !ActiveScene.loaded) ActiveScene = Scenes.FirstOrDefault(s => s.loaded && !s.persistent) ?? NewScene("Untitled");
            return ActiveScene;
        }

        internal static SceneData PersistentScene()
            => Scenes.FirstOrDefault(s => s.persistent) ?? MarkPersistent(NewScene("DontDestroyOnLoad"));

        private static SceneData MarkPersistent(SceneData s) { s.persistent = true; return s; }

        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            void Walk(GameObject g) { g.sceneData = scene; foreach (Transform c in g.transformComponent.children) Walk(c.gameObject); }
            Walk(root);
        }

        /// <summary>Runs a builder with the scene as target for new objects; Awake/OnEnable run when it returns.</summary>
        internal static void BuildInto(SceneData scene, Action build)
        {
            SceneData old = BuildingScene;
            BuildingScene = scene;
            BeginDefer();
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { BuildingScene = old; EndDefer(); }
        }

        /// <summary>Destroys every object of a scene (with callbacks) and marks it unloaded.</summary>
        internal static void UnloadScene(SceneData scene)
        {
            for (int pass = 0; pass < 10; pass++)   // objects made by OnDisable/OnDestroy handlers go too
            {
                var roots = GameObjects.Where(go => go.sceneData == scene && go.transformComponent.parentTransform == null && !go.destroyed).ToArray();
                if (roots.Length == 0) break;
                foreach (GameObject go in roots)
                    if (!go.destroyed) DestroyNow(go);
            }
            scene.loaded = false;
            Scenes.Remove(scene);
            if (ActiveScene == scene) ActiveScene = Scenes.FirstOrDefault(s => s.loaded && !s.persistent);
        }

        // ---- registration ----
        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            if (c is Transform t)
            {
                go.components.Insert(0, t);
                go.transformComponent = t;
            }
            else go.components.Add(c);
            if (c is MonoBehaviour mb) Behaviours.Add(mb);
            c.OnAttached();
        }

        /// <summary>Replaces a plain Transform by a RectTransform in place (UI components need one).</summary>
        internal static void SwapToRectTransform(GameObject go)
        {
            Transform old = go.transformComponent;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.owner = go;
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform c in old.children) c.parentTransform = rt;
            old.children.Clear();
            go.components[go.components.IndexOf(old)] = rt;
            go.transformComponent = rt;
            old.destroyed = true;
        }

        // ---- lifecycle ----
        internal static void BeginDefer() => deferDepth++;

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var items = deferred.ToArray();
            deferred.Clear();
            foreach (object o in items)
            {
                if (o is ScriptableObject so) AwakeScriptable(so);
                else if (o is GameObject go) Activate(go.transformComponent.root.gameObject);
            }
        }

        internal static void RequestActivate(GameObject go)
        {
            if (deferDepth > 0) { deferred.Add(go); return; }
            Activate(go);
        }

        /// <summary>Awake (once) then OnEnable per component in order, parent before children, while active.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) return;
                ActivateComponent(c);
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
                if (child.parentTransform == go.transformComponent) Activate(child.gameObject);
        }

        /// <summary>A component added to a live active object: its own Awake/OnEnable only (deferred inside a build).</summary>
        internal static void RequestActivateComponent(Component c)
        {
            if (deferDepth > 0) deferred.Add(c.owner);
            else if (c.owner.IsLive && c.owner.activeInHierarchy) ActivateComponent(c);
        }

        private static void ActivateComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb.magic.Awake, mb);
                    if (mb.destroyed || !mb.owner.activeInHierarchy) return;
                }
                if (mb.enabledField && !mb.enableCalled) EnableBehaviour(mb);
            }
            else if (c is Behaviour b && b.enabledField && !b.enableCalled) EnableBehaviour(b);
        }

        private static void EnableBehaviour(Behaviour b)
        {
            b.enableCalled = true;
            if (b is MonoBehaviour mb)
            {
                if (!mb.started) pendingStart.Add(mb);
                Call(mb.magic.OnEnable, mb);
            }
            else Guard(b.EngineEnable);
        }

        private static void DisableBehaviour(Behaviour b)
        {
            b.enableCalled = false;
            if (b is MonoBehaviour mb) Call(mb.magic.OnDisable, mb);
            else Guard(b.EngineDisable);
        }

        /// <summary>After an object went inactive: OnDisable for its enabled components and children; coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b && b.enableCalled && !go.activeInHierarchy) DisableBehaviour(b);
            }
            foreach (Transform child in go.transformComponent.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.owner;
            if (go == null || b.destroyed || !go.IsLive || !go.activeInHierarchy) return;
            if (b.enabledField && !b.enableCalled)
            {
                if (b is MonoBehaviour mb && !mb.awoken) return;   // its activation is still to come (EngineHost.Build)
                EnableBehaviour(b);
            }
            else if (!b.enabledField && b.enableCalled) DisableBehaviour(b);
        }

        /// <summary>After SetParent: activation follows the new hierarchy; the object joins the parent's scene.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            Transform p = go.transformComponent.parentTransform;
            if (p != null && p.owner.sceneData != go.sceneData) MoveToScene(go, p.owner.sceneData);
            bool now = go.activeInHierarchy;
            if (wasActive && !now) Deactivate(go);
            else if (!wasActive && now) RequestActivate(go);
        }

        internal static void ScriptableCreated(ScriptableObject so)
        {
            if (deferDepth > 0) deferred.Add(so);
            else AwakeScriptable(so);
        }

        private static void AwakeScriptable(ScriptableObject so)
        {
            if (so.destroyed) return;
            if (!so.awoken) { so.awoken = true; Call(so.magic.Awake, so); }
            if (!so.enableCalled && !so.destroyed) { so.enableCalled = true; Call(so.magic.OnEnable, so); }
        }

        internal static void Call(Action<object> method, object target)
        {
            if (method == null) return;
            try { method(target); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float delay)
        {
            if (destroyQueue.Any(d => ReferenceEquals(d.obj, obj) && d.due <= Time.timeD + delay)) return;
            destroyQueue.Add((obj, Time.timeD + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject '" + t.owner?.name + "' instead."); break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so:
                    if (so.enableCalled) { so.enableCalled = false; Call(so.magic.OnDisable, so); }
                    if (so.awoken) Call(so.magic.OnDestroy, so);
                    so.destroyed = true;
                    break;
                default: obj.destroyed = true; break;
            }
            dirty = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            void Collect(GameObject g) { all.Add(g); foreach (Transform c in g.transformComponent.children) Collect(c.gameObject); }
            Collect(go);
            bool wasActive = go.activeInHierarchy;
            foreach (GameObject g in all) g.dying = true;
            if (wasActive) Deactivate(go);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken && !mb.destroyed) Call(mb.magic.OnDestroy, mb); }
                }
            go.transformComponent.parentTransform?.children.Remove(go.transformComponent);
            go.transformComponent.parentTransform = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.enableCalled) DisableBehaviour(b);
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken && !mb.destroyed) Call(mb.magic.OnDestroy, mb);
            }
            c.destroyed = true;
            c.owner?.components.Remove(c);
        }

        private static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.due <= Time.timeD + 1e-6).ToList();
                if (due.Count == 0) return;
                var later = destroyQueue.Where(d => d.due > Time.timeD + 1e-6).ToList();
                destroyQueue.Clear();
                destroyQueue.AddRange(later);
                foreach (var d in due)
                    if (!d.obj.destroyed) DestroyNow(d.obj);
            }
        }

        /// <summary>Forgets the world without callbacks: every object becomes destroyed (== null).</summary>
        internal static void Clear()
        {
            foreach (GameObject go in GameObjects)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            GameObjects.Clear(); Behaviours.Clear(); Animators.Clear(); Agents.Clear(); Colliders.Clear(); Cameras.Clear();
            pendingStart.Clear(); destroyQueue.Clear(); deferred.Clear(); deferDepth = 0;
            foreach (SceneData s in Scenes) s.loaded = false;
            Scenes.Clear(); SceneBuilders.Clear(); ActiveScene = null; BuildingScene = null;
            Coroutines.Clear();
            Camera.rendering = null;
            inFrame = false;
        }

        // ---- messages ----
        private static readonly Dictionary<(Type, string, Type), MethodInfo> receivers = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>Calls the named method on every script of the object that has it (0 or 1 argument).</summary>
        internal static bool SendMessage(GameObject go, string method, object value, bool requireReceiver, AnimationEvent evt = null)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                Type argType = value?.GetType();
                if (!receivers.TryGetValue((c.GetType(), method, argType), out MethodInfo m))
                    receivers[(c.GetType(), method, argType)] = m = Magic.FindReceiver(c.GetType(), method, new[] { argType });
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object arg = ps.Length == 0 ? null : evt != null ? EventArgument(evt, ps[0].ParameterType) : value;
                try { Magic.Invoke(m, c, ps.Length == 0 ? null : new[] { arg }); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (!any && requireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
            return any;
        }

        private static object EventArgument(AnimationEvent e, Type t)
        {
            if (t == typeof(string)) return e.stringParameter;
            if (t == typeof(float)) return e.floatParameter;
            if (t == typeof(int)) return e.intParameter;
            if (t == typeof(AnimationEvent)) return e;
            if (typeof(Object).IsAssignableFrom(t)) return e.objectReferenceParameter;
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        // ---- the frame ----
        internal static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Frame cannot run inside a frame.");
            inFrame = true;
            try
            {
                Time.BeginFrame(EngineHost.FrameTime);
                Networking.WebRequests.FinishPending();
                SceneManager.Step();
                RunStarts();
                // Each fixed step here only calls FixedUpdate and resumes the coroutines waiting
                // on WaitForFixedUpdate. No physics simulation runs after it, unlike Unity, which
                // steps physics after each FixedUpdate. Trigger callbacks come only from
                // EngineHost.SendTriggerEnter.
                FixedSteps();
                RunStarts();
                foreach (MonoBehaviour mb in Behaviours.ToArray())
                    if (mb.magic.Update != null && mb.started && mb.enableCalled && !mb.destroyed) Call(mb.magic.Update, mb);
                Coroutines.Resume(Coroutines.Phase.Normal);
                float dt = Time.deltaTime;
                foreach (NavMeshAgent a in Agents.ToArray())
                    if (!a.destroyed && a.enableCalled) a.Step(dt);
                foreach (Animator an in Animators.ToArray())
                    if (!an.destroyed && an.enableCalled) an.Step(dt * an.speed);
                EngineHost.RaiseUpdating();
                foreach (MonoBehaviour mb in Behaviours.ToArray())
                    if (mb.magic.LateUpdate != null && mb.started && mb.enableCalled && !mb.destroyed) Call(mb.magic.LateUpdate, mb);
                RenderCameras();
                Coroutines.Resume(Coroutines.Phase.EndOfFrame);
                RunDestroys();
                Compact();
            }
            finally { inFrame = false; }
        }

        /// <summary>Each enabled camera of an active object, by depth: OnPreRender, then OnPostRender, to the scripts on its object.</summary>
        private static void RenderCameras()
        {
            foreach (Camera cam in Cameras.Where(c => !c.destroyed && c.enableCalled).OrderBy(c => c.depth).ToArray())
            {
                if (cam.destroyed || !cam.enableCalled || !cam.owner.IsLive || !cam.owner.activeInHierarchy) continue;
                Camera.rendering = cam;
                try
                {
                    // Rendering here only sends OnPreRender and then OnPostRender to the camera
                    // object's scripts, and nothing is drawn. Unity also sends messages such as
                    // OnPreCull, OnRenderObject and OnRenderImage around its actual rendering.
                    SendRender(cam, true);
                    SendRender(cam, false);
                }
                finally { Camera.rendering = null; }
            }
        }

        private static void SendRender(Camera cam, bool pre)
        {
            foreach (Component c in cam.owner.components.ToArray())
                if (c is MonoBehaviour mb && mb.started && mb.enableCalled && !mb.destroyed)
                    Call(pre ? mb.magic.OnPreRender : mb.magic.OnPostRender, mb);
        }

        private static void FixedSteps()
        {
            Time.fixedAccumulator += Time.deltaTime;
            for (int n = 0; n < 8 && Time.fixedDeltaTime > 0 && Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-5; n++)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (MonoBehaviour mb in Behaviours.ToArray())
                        if (mb.magic.FixedUpdate != null && mb.started && mb.enableCalled && !mb.destroyed) Call(mb.magic.FixedUpdate, mb);
                }
                finally { Time.inFixedStep = false; }
                Time.fixedStepCount++;
                Coroutines.Resume(Coroutines.Phase.Fixed);
            }
            if (Time.fixedAccumulator > Time.fixedDeltaTime) Time.fixedAccumulator = 0;
        }

        /// <summary>Start once for every script enabled since the last pass (before its first Update).</summary>
        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100 && pendingStart.Count > 0; guard++)
            {
                var batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.started || mb.destroyed || !mb.enableCalled) continue;
                    mb.started = true;
                    if (mb.magic.Start == null) continue;
                    try
                    {
                        if (mb.magic.Start(mb) is IEnumerator routine && mb.owner.activeInHierarchy) mb.StartCoroutine(routine);
                    }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        private static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            GameObjects.RemoveAll(g => g.destroyed);
            Behaviours.RemoveAll(c => c.destroyed);
            Animators.RemoveAll(c => c.destroyed);
            Agents.RemoveAll(c => c.destroyed);
            Colliders.RemoveAll(c => c.destroyed);
            Cameras.RemoveAll(c => c.destroyed);
        }

        /// <summary>Scripts of the live, active objects (for pause, focus and quit messages).</summary>
        internal static MonoBehaviour[] LiveScripts()
            => Behaviours.Where(mb => !mb.destroyed && mb.awoken && mb.owner.IsLive && mb.owner.activeInHierarchy).ToArray();
    }

    /// <summary>A loaded scene's record; the Scene struct refers to it by handle.</summary>
    internal sealed class SceneData
    {
        public int handle;
        public string name;
        public bool loaded, persistent;
    }
}
