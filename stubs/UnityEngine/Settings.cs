// Stand-in for the Unity engine's static services (not the real UnityEngine): Input, set by the
// host for each frame, Time, Cursor, RenderSettings, QualitySettings, PlayerPrefs (in memory),
// KeyCode and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Backspace, Return, Escape, LeftArrow, RightArrow }
    public enum CursorLockMode { None, Locked }

    /// <summary>The host holds keys (by Unity's names: "a", "space", "return", "left shift"),
    /// mouse buttons, virtual buttons ("Use") and axes down between frames; the Down and Up reads
    /// come from the change since the last frame. inputString is the text typed this frame.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static string inputString { get; private set; } = "";
        /// <summary>
        /// Always zero in this stub; in Unity it is the pointer's position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        // The host's side.
        public static void SetKey(string key, bool down) { Set(key, down); }
        public static void SetMouseButton(int button, bool down) { Set("mouse " + button, down); }
        public static void SetButton(string button, bool down) { Set("button " + button, down); }
        public static void SetAxis(string axis, float value) { axes[axis] = value; }
        public static void Type(string text) { inputString += text; }

        static void Set(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            inputString = "";
        }

        internal static void Reset() { held.Clear(); before.Clear(); axes.Clear(); inputString = ""; }

        static bool Down(string n) { return held.Contains(n) && !before.Contains(n); }
        static bool Up(string n) { return !held.Contains(n) && before.Contains(n); }

        public static bool GetKeyDown(string name) { return Down(name); }
        public static bool GetKeyUp(string name) { return Up(name); }
        public static bool GetKeyDown(KeyCode key) { return Down(Name(key)); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse " + button); }
        public static bool GetButton(string button) { return held.Contains("button " + button); }
        public static bool GetButtonDown(string button) { return Down("button " + button); }
        public static bool GetButtonUp(string button) { return Up("button " + button); }
        /// <summary>
        /// A name the host never set reads as 0 for an axis and as not held for a button here;
        /// Unity instead throws an ArgumentException for an axis or button not set up in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axis) { return axes.TryGetValue(axis, out float v) ? v : 0; }

        /// <summary>Any key or mouse button pressed this frame.</summary>
        public static bool anyKeyDown { get { return held.Any(n => !n.StartsWith("button ") && Down(n)); } }

        static string Name(KeyCode key)
        {
            if (key == KeyCode.LeftArrow) return "left";
            if (key == KeyCode.RightArrow) return "right";
            return key.ToString().ToLowerInvariant();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }

        /// <summary>
        /// smoothDeltaTime is simply this frame's step here, while Unity smooths it over recent
        /// frames.
        /// </summary>
        internal static void Advance(float dt) { deltaTime = dt; smoothDeltaTime = dt; time += dt; }
        internal static void Reset() { time = 0; deltaTime = 0; smoothDeltaTime = 0; }
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public static class QualitySettings
    {
        static int level = 5;
        /// <summary>Unity's six default levels.</summary>
        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level + 1); }
        public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level - 1); }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int ? (int)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue; }
        public static void DeleteAll() { values.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
