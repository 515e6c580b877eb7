// Stand-in for the Unity engine (UnityEngine.SceneManagement): named scenes built by host-registered builders; plain, renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>A loaded scene, by handle (equal when the handles are); invalid once unloaded.</summary>
    public struct Scene : IEquatable<Scene>
    {
        private readonly int handleValue;
        internal Scene(int handle) => handleValue = handle;

        internal SceneData Data
        {
            get
            {
                int h = handleValue;
                return h == 0 ? null : Engine.Scenes.FirstOrDefault(s => s.handle == h && s.loaded);
            }
        }
        public string name => Data?.name;
        public bool isLoaded => Data != null;
        public bool IsValid() => Data != null;

        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public bool Equals(Scene other) => handleValue == other.handleValue;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handleValue;
    }

    /// <summary>
    /// Scenes the host registered (EngineHost.RegisterScene). A load never finishes in the frame that
    /// asks for it: LoadScene completes at the start of the next frame; LoadSceneAsync's progress goes
    /// 0.3, 0.6, 0.9 over the next unscaled frames and waits at 0.9 while allowSceneActivation is false,
    /// then the scene is made and its builder runs (its objects get Awake/OnEnable when the builder
    /// returns) and the operation is done. Single mode first unloads every other scene (objects get
    /// OnDisable/OnDestroy) and makes the new scene active; Additive leaves the active scene as it is.
    /// UnloadSceneAsync destroys the scene's objects on the next frame; if it was active, the first
    /// remaining scene becomes active. New objects go to the active scene.
    /// </summary>
    public static class SceneManager
    {
        private sealed class Pending
        {
            public AsyncOperation op;
            public string name;
            public LoadSceneMode mode;
            public SceneData unload;
            public bool immediate;
        }

        private static readonly List<Pending> pending = new List<Pending>();

        public static int sceneCount => Engine.Scenes.Count(s => s.loaded && !s.persistent);

        public static Scene GetActiveScene()
        {
            SceneData a = Engine.ActiveScene;
            return new Scene(a != null && a.loaded ? a.handle : 0);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null || d.persistent) throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            Engine.ActiveScene = d;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData d = Engine.Scenes.FirstOrDefault(s => s.loaded && !s.persistent && s.name == name);
            return new Scene(d?.handle ?? 0);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Registered(sceneName)) return;
            pending.Add(new Pending { op = new AsyncOperation(), name = sceneName, mode = mode, immediate = true });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Registered(sceneName)) return null;
            var p = new Pending { op = new AsyncOperation(), name = sceneName, mode = mode };
            pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null || d.persistent) { Debug.LogError("Scene to unload is invalid"); return null; }
            var p = new Pending { op = new AsyncOperation(), unload = d };
            pending.Add(p);
            return p.op;
        }

        private static bool Registered(string name)
        {
            if (name != null && Engine.SceneBuilders.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        internal static void Clear() => pending.Clear();

        /// <summary>Called at the start of each frame (time is unscaled: loads advance even at timeScale 0).</summary>
        internal static void Step()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (p.unload != null)
                {
                    if (p.unload.loaded) Engine.UnloadScene(p.unload);
                    Done(p);
                }
                else if (p.immediate || (p.op.progressValue >= 0.9f - 1e-4f && p.op.allowSceneActivation))
                {
                    LoadNow(p.name, p.mode);
                    Done(p);
                }
                else if (p.op.progressValue < 0.9f - 1e-4f)
                    p.op.progressValue = Math.Min(0.9f, p.op.progressValue + 0.3f);
            }
        }

        private static void Done(Pending p)
        {
            pending.Remove(p);
            p.op.Finish();
        }

        /// <summary>Makes the scene and runs its builder at once.</summary>
        internal static Scene LoadNow(string name, LoadSceneMode mode)
        {
            if (!Engine.SceneBuilders.TryGetValue(name, out Action build))
                throw new ArgumentException("Scene '" + name + "' is not registered (EngineHost.RegisterScene).");
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in Engine.Scenes.ToArray())
                    if (s.loaded && !s.persistent) Engine.UnloadScene(s);
            SceneData scene = Engine.NewScene(name);
            if (mode == LoadSceneMode.Single || Engine.ActiveScene == null || !Engine.ActiveScene.loaded) Engine.ActiveScene = scene;
            Engine.BuildInto(scene, build);
            return new Scene(scene.handle);
        }
    }
}
