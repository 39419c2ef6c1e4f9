// Stand-in for the Unity engine (Unity 4 API): only the types and members that the game's
// scripts call, written from those calls. Host.cs runs the frames as the engine would.
// Positions and rotations are kept in world space: a child does not move with its parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        // As in the engine, two vectors are equal when they lie less than 1e-5 apart.
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f; }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double half = angle * Math.PI / 360, length = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            float s = (float)(Math.Sin(half) / length);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color green => new Color(0, 1, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }
        // An object that is gone with its scene counts as false, as in the engine.
        public static implicit operator bool(Object o) => o != null && !o.destroyed;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Wake();
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Host.Wake();
            return component;
        }

        // "A/B" is an object B whose parent is A; a leading "/" starts at a root. Only active
        // objects are found.
        public static GameObject Find(string path)
        {
            string[] names = path.TrimStart('/').Split('/');
            return Host.objects.FirstOrDefault(o => o.activeInHierarchy && Matches(o.transform, names, path.StartsWith("/")));
        }

        static bool Matches(Transform t, string[] names, bool rooted)
        {
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.gameObject.name != names[i])
                    return false;
            return !rooted || t == null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public AudioSource audio => GetComponent<AudioSource>();
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// In this stub there is only a setter: it sets the stored world rotation at once and
        /// cannot be read back, while Unity's localRotation can be read.
        /// </summary>
        public Quaternion localRotation
        {
            set => rotation = parent == null ? value : parent.rotation * value;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
                coroutine.done = true;
            coroutines.Clear();
        }

        // Calls a message such as Start or OnMouseUp by name, whether private or not; one that
        // returns IEnumerator runs as a coroutine. An error is logged and the game goes on.
        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
                return;
            try
            {
                if (method.Invoke(this, null) is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator routine;
        private object waitFor;
        private int frame;
        internal bool done;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        // Resumes in a later frame: after null at once, after WaitForSeconds once game time has
        // passed, after a Coroutine once it has ended.
        internal bool Ready => !done && frame != Host.frameCount
            && (waitFor is WaitForSeconds wait ? Time.time >= wait.until : !(waitFor is Coroutine inner) || inner.done);

        internal void Step()
        {
            frame = Host.frameCount;
            try
            {
                if (routine.MoveNext())
                    waitFor = routine.Current;
                else
                    done = true;
            }
            catch (Exception e)
            {
                done = true;
                Debug.Log(e);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 in this stub, while Unity reports the real window or
        /// device size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public sealed class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Here any active object's camera counts, the first in creation order, while Unity's
        /// Camera.main takes the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // An orthographic camera looking along z: the view is 2 * orthographicSize units high.
        private float UnitsPerPixel => orthographicSize * 2 / Screen.height;

        /// <summary>
        /// This stub treats every camera as orthographic and unturned and ignores its rotation,
        /// unlike Unity, which maps through the camera's projection and full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// This is true from a LoadLevel call until the next Host.Frame loads the level.
        /// </summary>
        public static bool isLoadingLevel => Host.pendingLevel != null;
        public static void LoadLevel(string name) { Host.pendingLevel = name; }
        /// <summary>
        /// In this stub Quit only sets HasQuit and logs "quit"; Program stops reading commands on
        /// that, while Unity closes the player.
        /// </summary>
        public static void Quit() { Host.HasQuit = true; Host.Report("quit"); }
        /// <summary>
        /// In this stub OpenURL only logs the URL, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Host.Report("url: " + url); }

        // Read from this machine's network interfaces: loopback alone means NotReachable.
        public static NetworkReachability internetReachability => Host.Reachability
            ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
    }

    // Kept while the program runs.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static float GetFloat(string key) => prefs.TryGetValue(key, out object v) && v is float f ? f : 0f;
        public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Report(Convert.ToString(message)); }
    }

    // No sound device here: a clip is blank and playing it makes no sound.
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class Sprite : Object
    {
        public Bounds bounds { get; }
        public Sprite(float width, float height) { bounds = new Bounds { size = new Vector3(width, height, 0) }; }
    }

    public sealed class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
    }

    public enum TouchScreenKeyboardType { Default }

    // The on-screen keyboard: the host types its text and marks it done.
    public sealed class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard open;
        public string text { get; set; }
        public bool done { get; internal set; }

        /// <summary>
        /// Only the initial text is kept; the type, autocorrection, multiline, secure and alert
        /// arguments are ignored, and the newest keyboard replaces any earlier one in open.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
            => open = new TouchScreenKeyboard { text = text };
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // A resource ships in the folder Resources beside the program; a text asset is a .txt file.
    public static class Resources
    {
        /// <summary>
        /// This stub reads only .txt files and returns null for any T other than TextAsset, while
        /// Unity loads any asset type from its built resources.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T : null;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
