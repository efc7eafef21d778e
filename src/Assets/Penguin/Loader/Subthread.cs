/*
 * Runs work on background threads, starting at most one new thread per frame. Run wraps a delegate
 * in a ThreadObject and queues it on a shared Manager. The Manager reschedules itself frame by
 * frame through Jackpot.Scheduler.DelayFrame, dequeuing and starting objects until the queue is
 * empty. Each worker's func returns an Action that is posted back to the main thread, and failures
 * reach onError the same way. Clean aborts the queued objects and swaps in a fresh Manager.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using UnityEngine;

namespace Penguin.Loader
{
    public static class Subthread
    {
        /// <summary>1フレームあたりに開始するスレッド数</summary>
        private const int ThreadStartLimit = 1;

        private static Manager manager = new Manager();

        public static ThreadObject Run(Func<Action> func, Action<Exception> onError, string info = null)
        {
            // Without info, the stack trace is captured here on the caller's thread, so a later
            // error points back to where Run was called.
            var stackTrace = info ?? Environment.StackTrace;
            var thObj = new ThreadObject(func, onError, stackTrace);
            manager.Enqueue(thObj);
            return thObj;
        }

        /// <summary>待機中のスレッドを中止してリセットする</summary>
        public static void Clean()
        {
            manager.Abort();
            manager = new Manager();
        }

        public class ThreadObject
        {
            private Func<Action> func;
            private Action<Exception> onError;
            private string exceptionMessage;
            private Thread th;
            private bool aborted;

            public ThreadObject(Func<Action> func, Action<Exception> onError, string exceptionMessage)
            {
                this.func = func;
                this.onError = onError;
                this.exceptionMessage = exceptionMessage;
            }

            public void Start()
            {
                // Copied to locals so the lambda below keeps them after the fields are cleared.
                var func = this.func;
                var onError = this.onError;
                var exceptionMessage = this.exceptionMessage;

                // 参照を断ち切る（GCを効かせやすくする）
                this.func = null;
                this.onError = null;
                this.exceptionMessage = null;

                // Checked after the fields are cleared, so an object aborted before its turn drops
                // its delegates and never starts a thread.
                if (aborted)
                {
                    return;
                }

                this.th = new Thread(() =>
                {
                    try
                    {
                        // func itself runs on the worker thread; only the Action it returns runs
                        // on the main thread.
                        Jackpot.MainThreadDispatcher.Post(func());
                    }
                    catch (Exception e)
                    {
                        // The caught exception becomes the inner exception, with the captured
                        // stack trace or info string as the message.
                        Jackpot.MainThreadDispatcher.Post(() => onError(new Exception(exceptionMessage, e)));
                    }
                });
                this.th.Start();
            }

            public void Abort()
            {
                this.aborted = true;
                if (this.th != null)
                {
                    this.th.Abort();
                }
            }
        }

        private class Manager
        {
            private Queue<ThreadObject> queue = new Queue<ThreadObject>();
            private bool running;
            private bool aborted;

            public void Enqueue(ThreadObject obj)
            {
                this.queue.Enqueue(obj);

                // A frame loop is already draining the queue, and starting a second loop would
                // exceed the per-frame limit.
                if (this.running)
                {
                    return;
                }

                this.running = true;
                this.DelayFrame();
            }

            public void Abort()
            {
                this.aborted = true;

                foreach (var thread in this.queue)
                {
                    thread.Abort();
                }

                this.queue.Clear();
            }

            private void DelayFrame()
            {
                Jackpot.Scheduler.DelayFrame(() =>
                {
                    // Ends the loop of a Manager that Clean has replaced; running stays true, so
                    // Enqueue on it never restarts the loop.
                    if (this.aborted)
                    {
                        return;
                    }

                    for (var i = 0; i < Subthread.ThreadStartLimit && this.queue.Count > 0; i++)
                    {
                        this.queue.Dequeue().Start();
                    }

                    if (this.queue.Count == 0)
                    {
                        this.running = false;
                        return;
                    }

                    this.DelayFrame();
                });
            }
        }
    }
}
