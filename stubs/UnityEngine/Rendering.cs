// Stand-in for the Unity engine (UnityEngine.Animator, Renderer, Canvas): components that animate
// or draw, keeping what they are told; nothing is drawn.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        // The state last played, by hash or by name (not a Unity member; for a run to read).
        public object playedState { get; private set; }

        public void Play(int stateNameHash) { playedState = stateNameHash; }
        public void Play(string stateName) { playedState = stateName; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }
}
