// Stand-in for the engine's coroutine types: YieldInstruction, CustomYieldInstruction, WaitWhile and Coroutine (advanced by Engine.Step).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A yield that keeps the coroutine waiting, checked once a frame, while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    /// <summary>
    /// A running routine of a MonoBehaviour. Yielding an IEnumerator (a CustomYieldInstruction too) runs it as a nested
    /// routine; yielding null or any other object waits one frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal int resumeFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        /// <summary>Runs the routine up to its next wait or its end; it stops when its owner is inactive or destroyed.</summary>
        internal void Advance()
        {
            while (routines.Count > 0)
            {
                if (owner == null || !owner.gameObject.activeInHierarchy)
                    break;
                IEnumerator top = routines.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    break;
                }
                if (!more)
                {
                    routines.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                resumeFrame = Engine.frame + 1;
                return;
            }
            finished = true;
        }
    }
}
