// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, GUIContent).
// Nothing is drawn: each frame the texts of labels, boxes and buttons are collected so that a
// host can read the screen, and buttons and the slider answer what the host did.
using System;

namespace UnityEngine
{
    public enum TextAnchor { MiddleLeft, MiddleCenter }

    public sealed class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), scrollView = new GUIStyle(),
            horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
    }

    public sealed class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        private static GUISkin current;
        public static GUISkin skin { get => current ?? (current = new GUISkin()); set => current = value; }
        public static Color contentColor { get; set; } = Color.white;

        public static void Label(Rect position, string text, GUIStyle style = null) => Host.Draw(text);
        public static void Box(Rect position, GUIContent content, GUIStyle style = null) => Host.Draw(content.text);
        public static bool Button(Rect position, string text, GUIStyle style = null) => Host.Button(text);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Host.Button(content.text);

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
            => Math.Clamp(Host.Slider(value), leftValue, rightValue);

        /// <summary>
        /// Groups do nothing in this stub, while Unity clips drawing to the group's rectangle and
        /// offsets the positions of the controls inside it.
        /// </summary>
        public static void BeginGroup(Rect position, GUIStyle style = null) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The scroll position comes back unchanged here, while in Unity it follows the user's
        /// scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, GUIStyle style = null) => Host.Draw(text);
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
