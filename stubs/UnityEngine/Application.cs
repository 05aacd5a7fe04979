// Plain stand-in for the Unity engine (no rendering, no audio): Application (scene loads through the
// Engine's registered builders, quit, OpenURL printed), Time (fixed 1/60 s frames) and Debug (prints to
// Engine.Out).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>Loads the scene at the end of the frame (see Engine.LoadScene).</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadScene(name);
        }

        /// <summary>Same as LoadLevel; the operation's isDone turns true once the load has happened.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.LoadSceneAsync(levelName);
        }

        public static string loadedLevelName
        {
            get { return Engine.ActiveScene; }
        }

        public static bool isLoadingLevel
        {
            get { return Engine.IsLoadingScene; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>Prints "OpenURL: url".</summary>
        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL: " + url);
        }

        /// <summary>Saves PlayerPrefs (as Unity does on quit) and asks the host to stop.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Time
    {
        /// <summary>Scaled time since the start, at the beginning of this frame.</summary>
        public static float time
        {
            get { return (float)Engine.s_Time; }
        }

        /// <summary>Engine.FrameStep * timeScale.</summary>
        public static float deltaTime
        {
            get { return Engine.s_DeltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return Engine.s_DeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.FrameStep; }
            set { }
        }

        public static float unscaledDeltaTime
        {
            get { return Engine.s_UnscaledDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)Engine.s_UnscaledTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)Engine.s_UnscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(Engine.s_Time - Engine.s_LevelLoadTime); }
        }

        /// <summary>Applies from the next frame on (deltaTime is fixed at the start of each frame).</summary>
        public static float timeScale
        {
            get { return Engine.s_TimeScale; }
            set { Engine.s_TimeScale = Math.Max(0f, value); }
        }

        public static int frameCount
        {
            get { return Engine.FrameCount; }
        }
    }

    /// <summary>Each call prints one line to Engine.Out; errors and exceptions are also added to Engine.Errors.</summary>
    public static class Debug
    {
        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Engine.Print(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));
        }

        public static void LogWarning(object message)
        {
            Engine.Print("Warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));
        }

        public static void LogError(object message)
        {
            string line = "Error: " + Text(message);
            Engine.Print(line);
            Engine.Errors.Add(line);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args));
        }

        public static void LogException(Exception exception)
        {
            string line = "Exception: " + (exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message);
            Engine.Print(line);
            Engine.Errors.Add(line);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        public static bool isDebugBuild
        {
            get { return false; }
        }
    }
}
