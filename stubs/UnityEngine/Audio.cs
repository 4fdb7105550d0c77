// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip): a source keeps the clip it is
// told to play and whether it plays; nothing is heard, and a clip plays until it is stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        // 0 plays the sound in 2D, 1 in 3D at the source's position.
        public float spatialBlend { get; set; }
        public bool isPlaying { get; private set; }

        // Without a clip nothing plays, as in Unity.
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    // A blank placeholder clip: it lasts no time.
    public sealed class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }
}
