// A plain stand-in for the Unity engine, not Unity: only the UnityEngine members that src/ calls, so that the
// scripts build and run here. Nothing renders: each OnGUI pass is recorded as text lines. The class Engine at
// the end is the engine's side (scenes, frames, the player's input) for the example and the tests, not Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Rect
    {
        /// <summary>
        /// The values are dropped in this stub, while Unity's Rect keeps them.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Color
    {
        float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0, 1);
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }

        /// <summary>
        /// Angles are kept as set in this stub; Unity returns them converted into the range 0 to
        /// 360.
        /// </summary>
        public Vector3 eulerAngles { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class GameObject
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process, while Unity writes PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, float> prefs = new Dictionary<string, float>();

        public static void SetFloat(string key, float value) => prefs[key] = value;

        public static float GetFloat(string key) => prefs.TryGetValue(key, out float value) ? value : 0f;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// Here an axis that was never held gives 0 at once, where Unity smooths keyboard axes and
        /// throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;

        /// <summary>
        /// A fixed 1/60 second per frame scaled by timeScale, unlike Unity, which measures real
        /// frame time.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// The working directory, not Unity's Assets folder path.
        /// </summary>
        public static string dataPath => Directory.GetCurrentDirectory();
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static void Label(Rect position, string text) => Engine.drawing.Add(text);

        public static void Label(Rect position, string text, GUIStyle style) => Engine.drawing.Add(text);

        public static string TextField(Rect position, string text)
        {
            int field = ++Engine.fields;
            if (Engine.typed.TryGetValue(field, out string typed))
                text = typed;
            Engine.drawing.Add("[" + field + "] " + text);
            return text;
        }

        public static bool Button(Rect position, string text)
        {
            Engine.drawing.Add("<" + text + ">");
            return text == Engine.clicked;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Engine.drawing.Add("== " + text + " ==");
            func(id);
            return clientRect;
        }
    }

    // The engine's side: the scenes by name, one frame at a time, and the player's typing, clicks and axes.
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string pendingScene, clicked;
        internal static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
        internal static List<string> drawing = new List<string>();
        internal static int fields;

        // The lines that the last OnGUI pass drew.
        public static IReadOnlyList<string> Drawn { get; private set; } = new List<string>();

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void Type(int field, string text) => typed[field] = text;

        public static void Click(string label) => clicked = label;

        public static void Hold(string axis, float value) => Input.axes[axis] = value;

        // Drops the current scene's objects (OnDestroy on each) and builds the named scene at once.
        public static void LoadScene(string name)
        {
            Send(Behaviours(), "OnDestroy");
            objects.Clear();
            pendingScene = null;
            scenes[name]();
        }

        public static void Frame()
        {
            List<MonoBehaviour> behaviours = Behaviours();
            Send(behaviours.Where(b => !b.started).ToList(), "Start");
            behaviours.ForEach(b => b.started = true);
            Send(behaviours, "Update");
            drawing = new List<string>();
            fields = 0;
            Send(behaviours, "OnGUI");
            Drawn = drawing;
            typed.Clear();
            clicked = null;
            if (pendingScene != null)
                LoadScene(pendingScene);
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        // Calls the message on each that has it, as Unity does, and logs what it throws as Unity's console would.
        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                try
                {
                    behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
