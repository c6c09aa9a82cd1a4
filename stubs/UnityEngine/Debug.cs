// Stand-in for UnityEngine's Debug: messages go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, ToText(message), ""); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), ""); }

        public static void LogWarning(object message) { Write(LogType.Warning, ToText(message), ""); }

        public static void LogError(object message) { Write(LogType.Error, ToText(message), ""); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static string ToText(object message) { return message == null ? "Null" : message.ToString(); }

        /// <summary>
        /// Log, warning and error messages reach Application.logMessageReceived with an empty stack
        /// trace here, whereas Unity normally passes the calling script's trace.
        /// </summary>
        static void Write(LogType type, string text, string stackTrace)
        {
            switch (type)
            {
                case LogType.Log: Console.WriteLine(text); break;
                case LogType.Warning: Console.WriteLine("Warning: " + text); break;
                case LogType.Error: Console.WriteLine("Error: " + text); break;
                default: Console.WriteLine(text + Environment.NewLine + stackTrace); break;
            }
            Application.RaiseLog(text, stackTrace, type);
        }
    }
}
