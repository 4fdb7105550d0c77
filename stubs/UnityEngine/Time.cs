// Stand-in for the Unity engine (UnityEngine.Time): game time advanced by the host a fixed step per
// frame, so runs repeat exactly.
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Host.time; } }
        public static float unscaledTime { get { return (float)Host.time; } }
        public static float realtimeSinceStartup { get { return (float)Host.time; } }
        public static float deltaTime { get { return Host.FrameStep; } }
    }
}
