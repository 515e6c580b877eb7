// Stand-in for the Unity engine (UnityEngine): EngineHost, the stand-in's own host API (not Unity's): settings, frames, scenes, messages, log; plain, renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine stand-in: settings, the world's reset, scenes, frames (see Engine for the
    /// order of one frame), application messages, triggers and the log. It knows nothing of the game.
    /// The engine is single-threaded and global: run one world at a time (tests must not run in parallel).
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<string> log = new List<string>();

        /// <summary>Folder of the PlayerPrefs file.</summary>
        public static string DataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-data");
        public static string Version { get; set; } = "1.0";
        public static string DeviceId { get; set; } = "device-0001";
        /// <summary>Simulated seconds per frame (unscaled).</summary>
        public static float FrameTime { get; set; } = 0.05f;
        /// <summary>Whether Debug output is also written to Console.Out (default true).</summary>
        public static bool EchoLog { get; set; } = true;

        /// <summary>Every Debug line of this world (warnings start with "Warning: ", errors and exceptions with "Error: ").</summary>
        public static IReadOnlyList<string> Log => log;
        public static int FrameCount => UnityEngine.Time.frameCount;
        /// <summary>Simulated unscaled seconds since Reset.</summary>
        public static float Time => UnityEngine.Time.unscaledTime;
        /// <summary>True after Quit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Raised every frame after the coroutines, NavMeshAgents and Animators, before LateUpdate (for plug-in stand-ins).</summary>
        public static event Action Updating;
        /// <summary>Raised by Reset after the world was cleared (plug-in stand-ins drop their state).</summary>
        public static event Action Resetting;

        /// <summary>
        /// A fresh world. First the old one stops as play mode does in the Unity editor: every loaded
        /// scene is unloaded, so each live script gets OnDisable then OnDestroy (an exception is logged
        /// and ignored; no OnApplicationQuit; web requests sent by those callbacks never go out; a
        /// PlayerPrefs.Save there writes the file the prefs were loaded from, not a new DataPath). Then
        /// every remaining object (prefabs too) becomes destroyed without callbacks; scenes and their
        /// registrations, coroutines, pending destroys, web requests and scene loads are dropped;
        /// time is 0 with timeScale 1; Random is reseeded; Screen, RenderSettings, AudioListener,
        /// GUIUtility, Social and Application return to their defaults; PlayerPrefs are reloaded from
        /// DataPath; the log is cleared. ScriptableObjects are not tracked and stay as they are.
        /// </summary>
        public static void Reset()
        {
            Engine.TearingDown = true;
            try
            {
                foreach (SceneData s in Engine.Scenes.ToArray())
                    if (s.loaded) Engine.Guard(() => Engine.UnloadScene(s));
            }
            finally { Engine.TearingDown = false; }
            Engine.Clear();
            SceneManager.Clear();
            Networking.WebRequests.Clear();
            UnityEngine.Time.Reset(FrameTime);
            Random.InitState(0);
            Screen.Reset();
            RenderSettings.fog = false;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            GUIUtility.systemCopyBuffer = "";
            Social.Reset();
            Application.isFocused = true;
            UnityEngine.EventSystems.EventSystem.current = null;
            QuitRequested = false;
            PlayerPrefs.Load();
            log.Clear();
            Resetting?.Invoke();
        }

        // ---- scenes and building ----

        /// <summary>The content of a named scene: the builder runs each time the scene is loaded.</summary>
        public static void RegisterScene(string name, Action build) => Engine.SceneBuilders[name] = build;

        /// <summary>Creates a loaded scene now, makes it active and builds it (Awake/OnEnable run when the build returns).</summary>
        public static Scene CreateScene(string name, Action build)
        {
            SceneData s = Engine.NewScene(name);
            Engine.ActiveScene = s;
            if (build != null) Engine.BuildInto(s, build);
            return new Scene(s.handle);
        }

        /// <summary>
        /// Runs host code as a scene or prefab load would: objects, components and ScriptableObjects made
        /// inside get Awake/OnEnable only when it returns (so their fields can be set first).
        /// </summary>
        public static void Build(Action build)
        {
            Engine.BeginDefer();
            try { build(); }
            finally { Engine.EndDefer(); }
        }

        /// <summary>
        /// A prefab: a GameObject outside every scene; it and the objects parented under it never get
        /// callbacks, are not found, updated or hit by physics. Instantiate makes live copies of it.
        /// </summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            var go = new GameObject(name, rect, null) { isPrefabRoot = true };
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) go.AddComponent(t);
            return go;
        }

        /// <summary>A named Sprite with no pixels.</summary>
        public static Sprite CreateSprite(string name)
        {
            Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        /// <summary>A named AudioClip of the given length in seconds.</summary>
        public static AudioClip CreateAudioClip(string name, float length)
            => AudioClip.Create(name, (int)Math.Round(length * 44100), 1, 44100, false);

        // ---- frames ----
        public static void Frame() => Engine.Frame();

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Frame();
        }

        /// <summary>Runs frames until the condition holds (checked before each frame); false if maxFrames passed first.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 20000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.Frame();
            }
            return condition();
        }

        /// <summary>Runs frames until this many unscaled simulated seconds have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            double end = UnityEngine.Time.unscaledTimeD + seconds - 1e-6;
            while (UnityEngine.Time.unscaledTimeD < end) Engine.Frame();
        }

        // ---- application messages ----

        /// <summary>OnApplicationPause(paused) to the scripts of every active object.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.LiveScripts())
                if (mb.magic.OnApplicationPause != null && !mb.destroyed)
                    Engine.Guard(() => mb.magic.OnApplicationPause(mb, paused));
        }

        /// <summary>OnApplicationFocus(focused) to the scripts of every active object.</summary>
        public static void Focus(bool focused)
        {
            Application.isFocused = focused;
            foreach (MonoBehaviour mb in Engine.LiveScripts())
                if (mb.magic.OnApplicationFocus != null && !mb.destroyed)
                    Engine.Guard(() => mb.magic.OnApplicationFocus(mb, focused));
        }

        /// <summary>
        /// As the app closing: OnApplicationQuit to every active script, then every scene is unloaded
        /// (OnDisable/OnDestroy), then PlayerPrefs are saved. QuitRequested becomes true.
        /// </summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in Engine.LiveScripts())
                if (mb.magic.OnApplicationQuit != null && !mb.destroyed) Engine.Call(mb.magic.OnApplicationQuit, mb);
            foreach (SceneData s in Engine.Scenes.ToArray())
                if (s.loaded) Engine.UnloadScene(s);
            PlayerPrefs.Save();
        }

        // ---- physics triggers ----
        public static void SendTriggerEnter(Collider target, Collider other) => SendTrigger(target, other, m => m.OnTriggerEnter);

        /// <summary>Calls the handler on every script of the target's object (disabled scripts too, as Unity does).</summary>
        private static void SendTrigger(Collider target, Collider other, Func<Magic, Action<object, Collider>> pick)
        {
            if (target == null || !target.owner.activeInHierarchy) return;
            foreach (Component c in target.owner.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && pick(mb.magic) is Action<object, Collider> handler)
                    Engine.Guard(() => handler(mb, other));
        }

        // ---- log ----
        internal static void Write(LogType type, string message)
        {
            string line = type == LogType.Log ? message
                : type == LogType.Warning ? "Warning: " + message
                : "Error: " + message;
            log.Add(line);
            if (EchoLog) Console.Out.WriteLine(line);
        }

        internal static void RaiseUpdating() => Engine.Guard(() => Updating?.Invoke());
    }
}
