// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application, Screen, PlayerPrefs, Random and other statics; plain, renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>Simulated time: every frame advances by EngineHost.FrameTime (unscaled) and that × timeScale (scaled).</summary>
    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static double fixedAccumulator;
        internal static int frameCountValue, fixedStepCount;
        internal static bool inFixedStep;
        private static float timeScaleValue = 1f;
        private static float frameStep = 0.05f;
        private static float? fixedDeltaOverride;

        public static float timeScale
        {
            get => timeScaleValue;
            set
            {
                if (value < 0) throw new ArgumentException("Time.timeScale cannot be negative.");
                timeScaleValue = value;
            }
        }

        /// <summary>Scaled seconds of this frame; inside FixedUpdate it is fixedDeltaTime.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameStep * timeScaleValue;
        public static float unscaledDeltaTime => frameStep;

        /// <summary>The physics step: the frame step unless a script sets it.</summary>
        public static float fixedDeltaTime
        {
            // Defaults to the frame step, unlike Unity, whose fixed step defaults to 0.02 seconds
            // regardless of frame rate.
            get => fixedDeltaOverride ?? frameStep;
            set => fixedDeltaOverride = value;
        }

        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledTimeD;
        public static int frameCount => frameCountValue;

        internal static void BeginFrame(float step)
        {
            frameStep = step;
            frameCountValue++;
            unscaledTimeD += step;
            timeD += step * (double)timeScaleValue;
        }

        internal static void Reset(float step)
        {
            timeD = unscaledTimeD = fixedTimeD = fixedAccumulator = 0;
            frameCountValue = fixedStepCount = 0;
            inFixedStep = false;
            timeScaleValue = 1f;
            frameStep = step;
            fixedDeltaOverride = null;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Writes to the console (EngineHost.EchoLog) and to EngineHost.Log ("Warning: " / "Error: " prefixes).</summary>
    public static class Debug
    {
        public static void Log(object message) => EngineHost.Write(LogType.Log, Format(message));
        /// <summary>
        /// The context argument is ignored here, unlike Unity, which uses it to highlight that
        /// object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => EngineHost.Write(LogType.Warning, Format(message));
        public static void LogError(object message) => EngineHost.Write(LogType.Error, Format(message));
        public static void LogException(Exception exception) => EngineHost.Write(LogType.Exception, exception?.ToString() ?? "Null");
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }

        private static string Format(object message) => message == null ? "Null" : message.ToString();
    }

    public enum RuntimePlatform { WindowsEditor = 7, LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        public static string version => EngineHost.Version;
        public static bool isFocused { get; internal set; } = true;
        /// <summary>
        /// Always reports Android, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 size, unlike Unity, which reports the real display or window size.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset() { width = 1080; height = 1920; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => EngineHost.DeviceId;
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Held only in memory here, unlike Unity, which reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>
    /// A string store kept as JSON in EngineHost.DataPath/PlayerPrefs.json, read at first use and at
    /// EngineHost.Reset; Save (and quit) write it back to the file it was read from.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> store;

        private static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");
        private static string loadedFrom;   // Save writes where the store was read from (a new DataPath applies at the next Load)

        private static Dictionary<string, string> Store
        {
            get
            {
                if (store == null) Load();
                return store;
            }
        }

        internal static void Load()
        {
            store = new Dictionary<string, string>();
            loadedFrom = FilePath;
            try
            {
                if (File.Exists(FilePath))
                    store = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
            }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be read: " + e.Message); }
        }

        public static void SetString(string key, string value) => Store[key] = value ?? "";
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Store.TryGetValue(key, out string v) ? v : defaultValue;
        public static void DeleteKey(string key) => Store.Remove(key);
        public static void DeleteAll() => Store.Clear();

        public static void Save()
        {
            Dictionary<string, string> data = Store;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }

    /// <summary>Reseeded at EngineHost.Reset. Range(int) excludes max; Range(float) and value include it.</summary>
    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so runs repeat, unlike Unity, which seeds its generator differently
        /// at each startup.
        /// </summary>
        private static System.Random rng = new System.Random(0);

        public static void InitState(int seed) => rng = new System.Random(seed);

        public static float value => rng.Next(0, 16777217) / 16777216f;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }

    /// <summary>Layers: a fixed table (Unity's built-in ones, then the game's at 8 and up).</summary>
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in code here, unlike Unity, which takes them from the project's
        /// settings.
        /// </summary>
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemy", "Resource", "Ground", "Interactable", "Water2", "", ""
        };

        public int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    /// <summary>
    /// Queries over the enabled colliders of active objects in loaded scenes. Distance is measured from
    /// the collider's transform position, less its radius (spheres and capsules). Raycasts hit nothing.
    /// </summary>
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
            => Engine.Colliders.Where(c => !c.destroyed && c.enabled && c.owner.IsLive && c.owner.activeInHierarchy
                    && ((1 << c.owner.layer) & layerMask) != 0
                    && Vector3.Distance(position, c.owner.transformComponent.position) - c.Reach <= radius)
                .ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers) => false;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            return false;
        }
    }

    /// <summary>The social platform (sign-in). Social.Active can be replaced, e.g. by a sign-in plug-in stand-in.</summary>
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ??= new LocalPlatform();
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        internal static void Reset() => active = null;

        /// <summary>The default platform: nobody can sign in (Authenticate answers false, id is "").</summary>
        private sealed class LocalPlatform : ISocialPlatform
        {
            public ILocalUser localUser { get; } = new NobodyUser();
        }

        private sealed class NobodyUser : ILocalUser
        {
            public string id => "";
            public string userName => "";
            public bool authenticated => false;
            public bool underage => false;
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
            public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "No social platform");
        }
    }
}
