// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate and AsyncOperation (Unity engine): what a coroutine may yield; StandIn.Engine resumes it when the wait is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        // The routine and the nested IEnumerators it yielded, innermost on top.
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What it waits for, and since when.
        internal object waiting;
        internal int frame, fixedMark;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    // Scaled time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // A scene load started by SceneManager.LoadSceneAsync.
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
