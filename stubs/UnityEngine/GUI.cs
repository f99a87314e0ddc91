// Engine stand-in: immediate-mode GUI and the uGUI components the scripts touch. GUI calls are
// kept as text lines for the frame they were drawn in, so the host can print them; a button is
// true when a click went down and up inside its rectangle. Written for this project (no Unity code).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class GUIStyle { }

    public static class GUI
    {
        public static Color color = Color.white;
        public static bool enabled = true;
        private static List<string> s_drawing = new List<string>();
        private static List<string> s_lastFrame = new List<string>();
        private static Vector2 s_downPosition = new Vector2(-1f, -1f);

        // What the scripts drew in the last complete frame, one line per call.
        public static IList<string> LastFrame { get { return s_lastFrame.AsReadOnly(); } }

        internal static void BeginFrame()
        {
            s_drawing = new List<string>();
            color = Color.white;
            if (Input.GetMouseButtonDown(0)) s_downPosition = MouseGUI();
        }

        internal static void EndFrame() { s_lastFrame = s_drawing; }

        internal static void Reset()
        {
            s_drawing = new List<string>();
            s_lastFrame = new List<string>();
            color = Color.white;
            enabled = true;
            s_downPosition = new Vector2(-1f, -1f);
        }

        private static Vector2 MouseGUI() { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }

        private static string R(Rect r)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#}, {3:0.#})", r.x, r.y, r.width, r.height);
        }

        private static void Record(string kind, Rect r, string content)
        {
            string tint = color == Color.white ? string.Empty : " color " + color;
            s_drawing.Add(kind + " " + R(r) + " " + content + tint);
        }

        private static bool Clicked(Rect r)
        {
            return enabled && Input.GetMouseButtonUp(0) && r.Contains(MouseGUI()) && r.Contains(s_downPosition);
        }

        public static bool Button(Rect position, string text) { Record("Button", position, "\"" + text + "\""); return Clicked(position); }
        /// <summary>
        /// The style argument is ignored here, so a styled button records and reacts exactly like a
        /// plain one; Unity draws the button with the given style.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
        public static void Label(Rect position, string text) { Record("Label", position, "\"" + text + "\""); }
        public static void Box(Rect position, string text) { Record("Box", position, "\"" + text + "\""); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            Record("DrawTexture", position, image != null ? image.name : "null");
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        private float m_value;
        /// <summary>
        /// minValue and maxValue are plain fields here, so changing them leaves the current value
        /// unclamped until value is set again; Unity's Slider re-applies its range to the value
        /// when either limit changes.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;

        public float value
        {
            get { return m_value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                m_value = wholeNumbers ? Mathf.Round(v) : v;
            }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }
}
