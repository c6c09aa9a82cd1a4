// Stand-in for UnityEngine's Application: platform and paths from the host, Quit flags the host, log events.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get { return Host.Platform; } }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        // Host.PersistentDataPath, else a fixed folder under the system temp folder (kept between runs).
        public static string persistentDataPath
        {
            get
            {
                string path = string.IsNullOrEmpty(Host.PersistentDataPath)
                    ? Path.Combine(Path.GetTempPath(), "unity-standin", "persistentDataPath")
                    : Host.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { Host.QuitRequested = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null) return;
            // A failing handler must not recurse through Debug again.
            try { handler(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in logMessageReceived handler: " + e); }
        }
    }
}
