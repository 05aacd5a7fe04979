// Plain stand-in for the Unity engine (no rendering, no audio): Application (scene loads through the
// Engine's registered builders, quit, OpenURL printed), Time (fixed 1/60 s frames) and Debug (prints to
// Engine.Out).
using System;

namespace UnityEngine
{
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

        public static float unscaledDeltaTime
        {
            get { return Engine.s_UnscaledDeltaTime; }
        }

        /// <summary>Applies from the next frame on (deltaTime is fixed at the start of each frame).</summary>
        public static float timeScale
        {
            get { return Engine.s_TimeScale; }
            set { Engine.s_TimeScale = Math.Max(0f, value); }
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

        public static void LogError(object message)
        {
            string line = "Error: " + Text(message);
            Engine.Print(line);
            Engine.Errors.Add(line);
        }
    }
}
