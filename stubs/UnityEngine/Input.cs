// Stand-in for the Unity engine (UnityEngine.Input, Event, EventType, KeyCode): mouse input and key
// presses fed by the host (Host.MouseDown/MouseDrag/MouseUp, Host.KeyDown) for the next frame.
using UnityStandIn;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 position;
        internal static bool pressedThisFrame;
        internal static KeyCode? keyDown;

        public static Vector3 mousePosition { get { return position; } }
        // A mouse is not a touch screen.
        public static int touchCount { get { return 0; } }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
    }

    public sealed class Event
    {
        internal Vector3 position;

        internal Event(EventType type, Vector3 position) { this.type = type; this.position = position; }

        // Set only while OnGUI runs, as in Unity.
        public static Event current { get; internal set; }

        public EventType type { get; private set; }
        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseDrag = 3,
        Repaint = 7
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
