// Stand-in for Unity's engine services: Time, Input (set by the host), Screen, Application,
// PlayerPrefs (in memory), Debug (to standard output), Resources, Camera, Physics with box
// colliders, and placeholders for audio, textures, rendering, GUI, Gizmos and the Animator.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        internal static float frameTime, fixedTime, unscaledDelta;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float time => inFixed ? fixedTime : frameTime;
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDelta * timeScale;
    }

    /// <summary>
    /// Only these keys exist, numbered from 0 in this order, unlike Unity's KeyCode, where each key
    /// has its own fixed value (Space is 32), so casts to or from int give other numbers.
    /// </summary>
    public enum KeyCode { None, Space, C, X, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>Touches on the screen, set by the host.</summary>
        public static List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        /// <summary>
        /// An axis the host never set reads as 0 here, whereas Unity throws an ArgumentException
        /// for an axis name that is not set up in its input manager.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

        /// <summary>Host: presses or releases a key; a press shows in GetKeyDown and a release in GetKeyUp for one frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) { if (held.Add(key)) pressed.Add(key); }
            else if (held.Remove(key)) released.Add(key);
        }

        public static void SetAxis(string name, float value) => axes[name] = value;
        internal static void EndFrame() { pressed.Clear(); released.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Both start at 1920 by 1080 and the host may set them; in Unity both are read-only and
        /// report the real window or display size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; }
        /// <summary>Addresses opened, in order.</summary>
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T fallback) => values.TryGetValue(key, out object v) && v is T t ? t : fallback;
        public static int GetInt(string key) => Get(key, 0);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        public static void LogWarning(object message) => System.Console.WriteLine("warning: " + message);
        public static void LogError(object message) => System.Console.WriteLine("error: " + message);
        /// <summary>
        /// Both DrawRay overloads draw nothing here; Unity draws the ray as a line in the editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Host: registers an asset under a Resources path.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out Object o)) return null;
            return o as T ?? (o as GameObject)?.GetComponent<T>();
        }
    }

    /// <summary>A perspective camera (fieldOfView 60) over Screen.width x Screen.height.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                    if (go.live && go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float Focal => Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = Math.Abs(v.z) < 1e-5f ? 1e-5f : v.z;
            return new Vector3(Screen.width / 2f + v.x / z * Focal, Screen.height / 2f + v.y / z * Focal, v.z);
        }

        public Ray ScreenPointToRay(Vector3 p) =>
            new Ray(transform.position, transform.rotation * new Vector3((p.x - Screen.width / 2f) / Focal, (p.y - Screen.height / 2f) / Focal, 1));
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>Axis-aligned in world space: centre and size scaled by the object's scale, not turned.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.one;
                for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
                Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(s, center), Vector3.Scale(abs, size));
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int mask) =>
            Host.objects.Where(g => g.live && g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        /// <summary>Distance along the ray where it enters the box, or -1.</summary>
        static float Enter(Ray ray, Bounds b)
        {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            // When the origin lies inside the box, near stays 0 and the box counts as hit at
            // distance 0; Unity's Raycast does not report a collider that contains the ray's
            // origin.
            return near;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Colliders(layerMask))
            {
                float t = Enter(ray, c.bounds);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
                }
            }
            return best < float.MaxValue;
        }

        static float Distance(Vector3 p, Bounds b)
        {
            Vector3 min = b.min, max = b.max;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return Vector3.Distance(p, q);
        }

        /// <summary>Every collider that a sphere of the radius touches on its way along the ray.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float lo = 0, hi = maxDistance;
                // Sixty ternary-search steps narrow in on where along the ray the box is nearest,
                // since distance to a box is convex along a line. That spot on the ray becomes the
                // hit's point and distance. Unity instead reports where the sphere first touches
                // the collider and a point on its surface.
                for (int i = 0; i < 60; i++)
                {
                    float a = lo + (hi - lo) / 3, z = hi - (hi - lo) / 3;
                    if (Distance(ray.GetPoint(a), b) <= Distance(ray.GetPoint(z), b)) hi = z; else lo = a;
                }
                if (Distance(ray.GetPoint(lo), b) <= radius)
                    hits.Add(new RaycastHit { point = ray.GetPoint(lo), distance = lo, collider = c });
            }
            return hits.ToArray();
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        [NonSerialized] bool playing;
        /// <summary>Clips played with PlayClipAtPoint, in order.</summary>
        public static List<AudioClip> PlayedAtPoint = new List<AudioClip>();
        /// <summary>
        /// Play only sets this flag and no sound is made; it stays true until Stop, whereas in
        /// Unity isPlaying turns false once the clip finishes.
        /// </summary>
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip c) => playing = true;
        /// <summary>
        /// Only records the clip; Unity creates a temporary object with an AudioSource at the
        /// position, plays the clip there and removes the object afterwards.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) => PlayedAtPoint.Add(c);
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Font : Object { }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [NonSerialized] public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class GUIStyle { }

    public static class GUI
    {
        internal static List<(string, Rect)> draws = new List<(string, Rect)>();
        /// <summary>Textures drawn in the last frame's OnGUI, by name, with their rects.</summary>
        public static IReadOnlyList<(string texture, Rect rect)> Drawn => draws;
        public static void DrawTexture(Rect position, Texture image) => draws.Add((image?.name, position));
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class AnimationClip : Object { }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } }
    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A trigger moves to the state of that name and calls OnStateEnter on the behaviours the host gave it.</summary>
    public class Animator : Behaviour
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        [NonSerialized] AnimatorClipInfo[] next = new AnimatorClipInfo[0];
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => next;
        public void ResetTrigger(string name) { }

        public void SetTrigger(string name)
        {
            // The named state is entered at once and every behaviour's OnStateEnter runs inside
            // this call. In Unity a trigger stays set until a transition uses it, and the state
            // change and OnStateEnter come later in the animator's update; ResetTrigger does
            // nothing here because no trigger is kept.
            next = new[] { new AnimatorClipInfo { clip = new AnimationClip { name = name } } };
            foreach (StateMachineBehaviour b in behaviours) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<(string name, Action build)> builders = new List<(string, Action)>();
        internal static int active = -1, pending = -1;

        /// <summary>Host: adds a scene to the build, at the next index, with the builder that fills it.</summary>
        public static void Register(string name, Action build) => builders.Add((name, build));

        public static void LoadScene(int index) => pending = index;
        public static void LoadScene(string name)
        {
            pending = builders.FindIndex(b => b.name == name);
            if (pending < 0) Debug.LogError("Scene '" + name + "' is not in the build");
        }
        public static Scene GetActiveScene() => new Scene { name = active < 0 ? "" : builders[active].name };
    }
}
