// Stand-in for the engine's main-thread synchronization context: async continuations queued here run in the next frame step.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal sealed class EngineSynchronizationContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        /// <summary>Inline on the main thread; from another thread it queues the call and waits for a frame step to run it.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Engine.mainThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, state);
                done.Wait();
            }
            if (error != null)
                throw new TargetInvocationException(error);
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the callbacks queued before this call; ones queued while running wait for the next drain.</summary>
        internal void Drain()
        {
            int count = queue.Count;
            for (int i = 0; i < count && queue.TryDequeue(out var item); i++)
            {
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
