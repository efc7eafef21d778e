using UnityEngine;

namespace Jackpot
{
    /// <summary>
    ///     Jackpot の毎フレームの処理 (<see cref="Scheduler"/>, <see cref="MainThreadDispatcher"/>) を進める常駐オブジェクトです。
    /// </summary>
    internal class JackpotBehaviour : MonoBehaviour
    {
        private static JackpotBehaviour instance;

        internal static JackpotBehaviour Instance
        {
            get
            {
                Ensure();
                return instance;
            }
        }

        /// <summary>
        ///     常駐オブジェクトがなければ作ります。メインスレッドから呼びます。
        /// </summary>
        internal static void Ensure()
        {
            if (instance != null)
            {
                return;
            }
            var go = new GameObject("Jackpot");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<JackpotBehaviour>();
            MainThreadDispatcher.SetMainThread();
        }

        private void Update()
        {
            MainThreadDispatcher.Update();
            Scheduler.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                Scheduler.Clear();
            }
        }
    }
}
