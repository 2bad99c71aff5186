// Stand-ins for Unity's yield instructions and asynchronous operations.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool atEndOfFrame;
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no progress, priority or allowSceneActivation,
    /// only isDone.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame;

        /// <summary>Done from the frame after the one it was started in.</summary>
        public bool isDone
        {
            get { return Time.frameCount >= doneFrame; }
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        public Object asset
        {
            get { return loaded; }
        }
    }
}
