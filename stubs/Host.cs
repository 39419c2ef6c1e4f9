// Host side of the engine stand-in: not engine API. It plays the part of the engine's player for
// the start (example/) and the tests: scenes registered by name, frames, and the player's input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 1 / 30f;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static List<GameObject> objects = new List<GameObject>();
        internal static string pendingLevel;
        internal static int frameCount;
        private static bool loading;
        private static GameObject tapped;
        private static string click;
        private static float? slide;
        private static List<string> drawing = new List<string>();

        public static string Scene { get; private set; }
        public static bool HasQuit { get; internal set; }
        // Where the log, opened URLs and "quit" go.
        public static Action<string> Output = Console.WriteLine;
        // The device's connection when set; else it is read from this machine.
        public static NetworkReachability? Reachability;
        // The texts that the GUI drew in the last frame.
        public static List<string> Drawn { get; private set; } = new List<string>();
        public static IEnumerable<GameObject> Objects => objects;

        // A scene is built in code, as its scene file would hold it.
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        // Starts the program afresh: the named scene opens with the next frame.
        public static void Launch(string scene)
        {
            PlayerPrefs.prefs.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            TouchScreenKeyboard.open = null;
            HasQuit = false;
            pendingLevel = scene;
        }

        // One frame in the engine's order, once a level that was asked for at the end of the last
        // frame has replaced the current one: Start, the tap, Update, coroutines, OnGUI.
        public static void Frame()
        {
            if (pendingLevel != null)
                Load(pendingLevel);
            frameCount++;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            ForEach(b => { if (!b.started) { b.started = true; b.Send("Start"); } });
            if (tapped && tapped.activeInHierarchy)
                foreach (MonoBehaviour b in tapped.components.OfType<MonoBehaviour>().ToList())
                    b.Send("OnMouseUp");
            tapped = null;
            ForEach(b => b.Send("Update"));
            ForEach(b =>
            {
                foreach (Coroutine c in b.coroutines.ToList())
                    if (c.Ready)
                        c.Step();
                b.coroutines.RemoveAll(c => c.done);
            });
            drawing = new List<string>();
            ForEach(b => b.Send("OnGUI"));
            Drawn = drawing;
            click = null;
            slide = null;
            Input.touches = new Touch[0];
        }

        // Taps the object that GameObject.Find(path) finds, in the next frame.
        public static bool Tap(string path) => (tapped = GameObject.Find(path)) != null;
        // Clicks the GUI button with that label in the next frame.
        public static void Click(string label) { click = label; }
        public static void Slide(float value) { slide = value; }
        // One touch moved by dy pixels in the next frame.
        public static void Drag(float dy) { Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, dy) } }; }

        // Types on the open on-screen keyboard and closes it.
        public static bool Type(string text)
        {
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.open;
            if (keyboard == null || keyboard.done)
                return false;
            keyboard.text = text;
            keyboard.done = true;
            return true;
        }

        internal static void Report(string line) { lock (scenes) Output(line); }

        internal static void Draw(string text)
        {
            if (!string.IsNullOrEmpty(text))
                drawing.Add(text);
        }

        internal static bool Button(string text)
        {
            Draw(text);
            if (click != (text ?? ""))
                return false;
            click = null;
            return true;
        }

        internal static float Slider(float value) => slide ?? value;

        // Awake for each script whose object is active for the first time, unless a scene is
        // still being built.
        internal static void Wake()
        {
            if (!loading)
                ForEach(b => { if (!b.awoken) { b.awoken = true; b.Send("Awake"); } });
        }

        private static void ForEach(Action<MonoBehaviour> message)
        {
            foreach (MonoBehaviour b in objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                if (b.gameObject.activeInHierarchy)
                    message(b);
        }

        private static void Load(string name)
        {
            pendingLevel = null;
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects = new List<GameObject>();
            loading = true;
            scenes[name]();
            loading = false;
            Scene = name;
            Wake();
        }
    }
}
