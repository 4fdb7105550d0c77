// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to the console and to Host.Log.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }

        static void Write(string line)
        {
            lock (Host.Log) Host.Log.Add(line);
            Console.WriteLine(line);
        }
    }
}
