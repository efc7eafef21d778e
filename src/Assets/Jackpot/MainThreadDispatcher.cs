using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Jackpot
{
    /// <summary>
    ///     別スレッドからメインスレッドへ処理を渡します。
    /// </summary>
    public static class MainThreadDispatcher
    {
        private static readonly object sync = new object();
        private static readonly Queue<Action> actions = new Queue<Action>();
        private static int mainThreadId = -1;
        private static Action<Exception> exceptionCallback;

        /// <summary>
        ///     メインスレッドで実行した処理が例外を投げたときに呼ばれます。メインスレッドから設定すると配送の準備もします。
        /// </summary>
        public static Action<Exception> ExceptionCallback
        {
            get
            {
                return exceptionCallback;
            }
            set
            {
                exceptionCallback = value;
                if (mainThreadId < 0 || Thread.CurrentThread.ManagedThreadId == mainThreadId)
                {
                    JackpotBehaviour.Ensure();
                }
            }
        }

        /// <summary>
        ///     メインスレッドから呼び、配送の準備をします。
        /// </summary>
        public static void Initialize()
        {
            JackpotBehaviour.Ensure();
        }

        /// <summary>
        ///     処理を次のフレームにメインスレッドで実行します。どのスレッドからでも呼べます。
        /// </summary>
        public static void Post(Action action)
        {
            lock (sync)
            {
                actions.Enqueue(action);
            }
        }

        /// <summary>
        ///     コルーチンをメインスレッドで実行します。
        /// </summary>
        public static void Send(IEnumerator routine)
        {
            if (Thread.CurrentThread.ManagedThreadId == mainThreadId || mainThreadId < 0)
            {
                JackpotBehaviour.Instance.StartCoroutine(routine);
            }
            else
            {
                Post(() => JackpotBehaviour.Instance.StartCoroutine(routine));
            }
        }

        internal static void SetMainThread()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        ///     溜まった処理を実行します。実行中に積まれた処理は次のフレームに回します。
        /// </summary>
        internal static void Update()
        {
            int pending;
            lock (sync)
            {
                pending = actions.Count;
            }
            while (pending-- > 0)
            {
                Action action;
                lock (sync)
                {
                    if (actions.Count == 0)
                    {
                        return;
                    }
                    action = actions.Dequeue();
                }
                try
                {
                    if (action != null)
                    {
                        action();
                    }
                }
                catch (Exception e)
                {
                    if (ExceptionCallback == null)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                    else
                    {
                        ExceptionCallback(e);
                    }
                }
            }
        }
    }
}
