// Stand-in for the Unity engine (UnityEngine): Debug and Application. Debug.Log* write to the log
// that the start opens (a file, or the console); Application holds the values the start gives it.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where the log goes; the start points it at a file or at the console.</summary>
        public static TextWriter Output = TextWriter.Null;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Output)
            {
                Output.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
                Output.Flush();
            }
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer, WindowsPlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>The app's data folder, given to the start.</summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".robotcar-app");
        public static string version = "1.0";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>Set by Quit; the start's frame loop ends when it is.</summary>
        public static bool QuitRequested;
        public static void Quit() => QuitRequested = true;
    }
}
