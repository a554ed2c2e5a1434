// Stand-in for the Unity engine, not the engine: input, screen, time, log, preferences and scene
// loading, which the host program drives.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 nextPosition;
        static bool nextHeld;
        static bool held;
        static bool wasHeld;
        static Touch[] nextTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 is read here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

        // For the host: the mouse in pixels from the bottom left, and the left button, for the next frame.
        public static void SetMouse(Vector3 position, bool buttonHeld)
        {
            nextPosition = position;
            nextHeld = buttonHeld;
        }

        // For the host: the touches of the next frame.
        public static void SetTouches(Touch[] next)
        {
            nextTouches = next;
        }

        internal static void NextFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
            touches = nextTouches;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, unlike Unity, which gives the real window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds here; in Unity it changes every frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Print(message.ToString());
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Values are kept only in memory until Host.Reset clears them; Unity saves them to disk.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "game-standin-data");

        // A folder the host can set.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath has no setter.
            set { dataPath = value; }
        }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}
