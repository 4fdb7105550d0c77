// Stand-in for the Unity engine (UnityEngine.YieldInstruction, WaitForSeconds, Coroutine,
// AsyncOperation, AssetBundleRequest): what a coroutine can yield to wait on.
using System.Collections;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AsyncOperation also has progress, priority, allowSceneActivation and a completed
    /// event; this stub keeps only isDone.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction, IWait
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int frame;
        internal double until;

        bool IWait.keepWaiting { get { return !done; } }
    }

    public class AsyncOperation : YieldInstruction, IWait
    {
        public bool isDone { get; internal set; }

        bool IWait.keepWaiting { get { return !isDone; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get; internal set; }
    }
}
