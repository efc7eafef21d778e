using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// <see cref="Engine"/>の<see cref="EffectManager"/>が時間どおりに実行する演出コマンドの基底クラスです
    /// </summary>
    public abstract class BaseEffectCommand
    {
        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="time">実行する時間(ミリ秒)です。</param>
        /// <param name="prefabAssetPath">コマンドが操作するGameObjectのプレファブのパスです。</param>
        public BaseEffectCommand(int time, string prefabAssetPath)
        {
            this.Time = time;
            this.PrefabAssetPath = prefabAssetPath;
        }

        /// <summary>
        /// 実行する時間(ミリ秒)です
        /// </summary>
        public int Time { get; private set; }

        /// <summary>
        /// コマンドが操作するGameObjectのプレファブのパスです。空のときはGameObjectを使いません
        /// </summary>
        public string PrefabAssetPath { get; protected set; }

        /// <summary>
        /// プレファブから作られたGameObjectを受け取ります。使えるときはtrueを返します
        /// </summary>
        public abstract bool SetUp(GameObject gameObject);

        /// <summary>
        /// コマンドを実行します
        /// </summary>
        public abstract void Execute(Engine engine);

        /// <summary>
        /// 実行中の演出を一時停止します
        /// </summary>
        public virtual void Pause(Engine engine)
        {
        }

        /// <summary>
        /// 一時停止した演出を再開します
        /// </summary>
        public virtual void Resume(Engine engine)
        {
        }

        /// <summary>
        /// 演出を止めます
        /// </summary>
        public abstract void Stop(Engine engine);
    }
}
