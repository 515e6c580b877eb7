// Stand-in for the Unity engine (UnityEngine): cameras, canvases, audio, particles, colliders, renderers, meshes and sprites hold their values; plain, renders nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    /// <summary>
    /// Camera.main: the first enabled camera of an active object tagged "MainCamera". Each frame after
    /// LateUpdate the enabled cameras of active objects "render" in depth order (nothing is drawn): the
    /// started, enabled scripts on the camera's object get OnPreRender then OnPostRender, with
    /// Camera.current that camera in between; outside that Camera.current is null.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public int cullingMask = -1;
        public DepthTextureMode depthTextureMode;
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        internal static Camera rendering;

        internal override void OnAttached() => Engine.Cameras.Add(this);

        public static Camera main => Engine.Cameras.FirstOrDefault(c => !c.destroyed && c.enabledField && c.owner.IsLive && c.owner.activeInHierarchy && c.owner.CompareTag("MainCamera"));
        public static Camera current => rendering;

        /// <summary>A pinhole projection to pixels (x right, y up, z = depth in front of the camera).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = owner.transformComponent;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float half = Screen.height / 2f;
            if (orthographic)
                return new Vector3(Screen.width / 2f + local.x / orthographicSize * half, half + local.y / orthographicSize * half, local.z);
            float depth = Math.Abs(local.z) < 1e-4f ? 1e-4f : local.z;
            float focal = half / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(Screen.width / 2f + local.x / depth * focal, half + local.y / depth * focal, local.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [Flags]
    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingLayerID;
        public AdditionalCanvasShaderChannels additionalShaderChannels;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Plays nothing: isPlaying is true from Play until Stop (or until the source is disabled).</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, spatialBlend, maxDistance = 500f;
        public bool loop, playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        [NonSerialized] private bool playing;

        public bool isPlaying => playing && enableCalled;
        public float time { get; set; }

        public void Play() => playing = true;
        public void Stop() => playing = false;

        internal override void EngineEnable() { if (playOnAwake && clip != null) playing = true; }
        internal override void EngineDisable() => playing = false;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }

        private AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? lengthSamples / (float)frequency : 0f };
    }

    /// <summary>Holds its settings; Play/Stop only switch isPlaying. Modules are views onto the system, as in Unity.</summary>
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] private bool playing;
        public bool shapeEnabled = true;
        public float shapeRadius = 1f;
        public void Play() => playing = true;

        public ShapeModule shape => new ShapeModule(this);

        public struct ShapeModule
        {
            private readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) => this.system = system;
            public bool enabled { get => system.shapeEnabled; set => system.shapeEnabled = value; }
            public float radius { get => system.shapeRadius; set => system.shapeRadius = value; }
        }
    }

    /// <summary>A collider for Physics.OverlapSphere and host-sent triggers.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal override void OnAttached() => Engine.Colliders.Add(this);
        internal virtual float Reach => 0f;
    }

    public sealed class BoxCollider : Collider
    {
    }

    public sealed class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override float Reach => radius;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void MarkDynamic() { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>An image reference with no pixels (the host names it).</summary>
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }
}
