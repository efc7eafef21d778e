using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// <see cref="Engine"/>で実行するコマンドのリストに追加するオブジェクトのインターフェースです
    /// </summary>
    public abstract class EffectCommand : BaseEffectCommand
    {
        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="verboseName">描画には用いない、DEBUGモードで使うコマンドの名前です。</param>
        /// <param name="time">実行する時間です。</param>
        /// <param name="type">コマンドの種類です。</param>
        /// <param name="prefabAssetPath">コマンド実行時にGameObjectをInstantiateするのに必要なプレファブのパスです。これは <see cref="SetUp"/>メソッドに渡されます</param>
        public EffectCommand(string verboseName, int time, EffectCommandType type, string prefabAssetPath)
            : base(time, null)
        {
            // The base only receives the time and null. Type and prefab path are kept here
            // instead.
            this.VerboseName = verboseName;
            this.Type = type;
            // LogEffectCommand passes an empty path here. All other commands shown resolve theirs
            // through LiveLogicDM or AssetPath.
            this.PrefabAssetPath = prefabAssetPath;
        }

        /// <summary>
        /// 描画には用いない、DEBUGモードで使うコマンドの名前です。
        /// </summary>
        public string VerboseName { get; protected set; }

        /// <summary>
        /// コマンドの種類です
        /// </summary>
        public EffectCommandType Type { get; private set; }
    }
}
