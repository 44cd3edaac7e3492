// Stand-in for the Unity engine (UnityEngine): Time, Input (state set by the driver), Screen, Display, Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_time, s_deltaTime, s_unscaledTime, s_unscaledDeltaTime, s_fixedTime, s_smoothDeltaTime, s_levelLoadTime;
        private static float s_timeScale = 1f;
        private static bool s_inFixed;

        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        public static float time { get { return s_inFixed ? s_fixedTime : s_time; } }
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float fixedTime { get { return s_fixedTime; } }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float smoothDeltaTime { get { return s_smoothDeltaTime; } }
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
        public static bool inFixedTimeStep { get { return s_inFixed; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set
            {
                // The engine logs an out-of-range value and keeps the one it has.
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_timeScale = value;
            }
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            s_unscaledDeltaTime = unscaledDelta;
            s_unscaledTime += unscaledDelta;
            realtimeSinceStartup += unscaledDelta;
            s_deltaTime = Math.Min(unscaledDelta, maximumDeltaTime) * s_timeScale;
            s_time += s_deltaTime;
            s_smoothDeltaTime = frameCount == 1 ? s_deltaTime : s_smoothDeltaTime + (s_deltaTime - s_smoothDeltaTime) * 0.2f;
        }

        internal static void BeginFixedStep()
        {
            s_fixedTime += fixedDeltaTime;
            s_inFixed = true;
        }

        internal static void EndFixedStep()
        {
            s_inFixed = false;
        }

        internal static void LevelLoaded()
        {
            s_levelLoadTime = s_time;
        }

        internal static void ResetAll()
        {
            s_time = s_deltaTime = s_unscaledTime = s_unscaledDeltaTime = s_fixedTime = s_smoothDeltaTime = s_levelLoadTime = 0f;
            s_timeScale = 1f;
            s_inFixed = false;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            realtimeSinceStartup = 0f;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_requested = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_pendingUp = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

        public static Vector3 mousePosition { get; private set; }
        public static string inputString { get; private set; } = "";
        public static string compositionString { get { return ""; } }
        public static bool mousePresent { get { return true; } }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_requested.Add(key))
            {
                s_pendingDown.Add(key);
            }
            else if (!down && s_requested.Remove(key))
            {
                s_pendingUp.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void SetAxis(string name, float value)
        {
            s_axes[name] = value;
        }

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        public static void SetInputString(string text)
        {
            inputString = text ?? "";
        }

        public static void ResetAll()
        {
            s_requested.Clear();
            s_held.Clear();
            s_pendingDown.Clear();
            s_pendingUp.Clear();
            s_down.Clear();
            s_up.Clear();
            s_axes.Clear();
            mousePosition = Vector3.zero;
            inputString = "";
        }

        internal static void NextFrame()
        {
            s_down.Clear();
            s_up.Clear();
            s_down.UnionWith(s_pendingDown);
            s_up.UnionWith(s_pendingUp);
            s_pendingDown.Clear();
            s_pendingUp.Clear();
            s_held.Clear();
            s_held.UnionWith(s_requested);
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key) || s_down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_held.Count > 0 || s_down.Count > 0; } }
        public static bool anyKeyDown { get { return s_down.Count > 0; } }
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, GetAxis("Mouse ScrollWheel")); } }

        private static KeyCode KeyFromName(string name)
        {
            string n = name.Replace(" ", "");
            if (n.Length == 1 && char.IsDigit(n[0]))
            {
                return KeyCode.Alpha0 + (n[0] - '0');
            }
            switch (n.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
                case "ctrl": case "leftctrl": return KeyCode.LeftControl;
                case "rightctrl": return KeyCode.RightControl;
            }
            return Enum.TryParse(n, true, out KeyCode key) ? key : throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static float GetAxis(string axisName)
        {
            if (s_axes.TryGetValue(axisName, out float v))
            {
                return v;
            }
            switch (axisName)
            {
                case "Horizontal":
                    return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical":
                    return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
            }
            return 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return GetAxis(buttonName) != 0f;
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static readonly Resolution[] s_resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static float dpi { get { return 96f; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static readonly List<string> SetResolutionCalls = new List<string>();

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 0);
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            SetResolutionCalls.Add(width + "x" + height + (fullscreen ? " fullscreen" : " windowed") + " @" + preferredRefreshRate);
        }
    }

    public sealed class Display
    {
        public static Display[] displays = { new Display() };

        public static Display main
        {
            get { return displays[0]; }
        }

        public bool active { get; private set; } = true;
        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }

        public void Activate()
        {
            active = true;
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
