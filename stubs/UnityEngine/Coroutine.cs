// Stands in for Unity's UnityEngine.Coroutine: a running coroutine; the engine steps its iterator stack
// (nested iterators run in place) and resumes it when what it waits for is done.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal float resumeAt = -1f;
        internal bool waitEndOfFrame;
        internal Coroutine waitFor;
        internal AsyncOperation waitOperation;
        internal int lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            this.stack.Push(routine);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (this.waitEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (this.lastStepFrame == Time.frameCount)
            {
                return false;
            }
            if (this.waitFor != null)
            {
                return this.waitFor.finished;
            }
            if (this.waitOperation != null)
            {
                return this.waitOperation.isDone;
            }
            return this.resumeAt < 0f || Time.time >= this.resumeAt;
        }

        // Runs until the next yield that waits; returns false when the coroutine has ended.
        internal void Step()
        {
            this.resumeAt = -1f;
            this.waitEndOfFrame = false;
            this.waitFor = null;
            this.waitOperation = null;
            this.lastStepFrame = Time.frameCount;
            while (this.stack.Count > 0)
            {
                IEnumerator top = this.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    this.finished = true;
                    Debug.LogException(e);
                    return;
                }
                if (this.finished)
                {
                    return;
                }
                if (!more)
                {
                    this.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current == null)
                {
                    return;
                }
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    this.resumeAt = Time.time + seconds.seconds;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    this.waitEndOfFrame = true;
                    return;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (!other.finished)
                    {
                        this.waitFor = other;
                        return;
                    }
                    continue;
                }
                AsyncOperation operation = current as AsyncOperation;
                if (operation != null)
                {
                    if (!operation.isDone)
                    {
                        this.waitOperation = operation;
                    }
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    this.stack.Push(nested);
                    continue;
                }
                return;
            }
            this.finished = true;
        }
    }
}
