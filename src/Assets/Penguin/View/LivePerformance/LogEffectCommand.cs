/*
 * Command that carries a tag and a message for a custom log. It needs no prefab, so it passes an
 * empty asset path, its SetUp always succeeds, and its Execute and Stop do nothing here.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// カスタムログを出力するエフェクトコマンドです
    /// </summary>
    public class LogEffectCommand : EffectCommand
    {
        /// <inheritdoc />
        public LogEffectCommand(string verboseName, int time, string tag, string message)
            : base(verboseName, time, EffectCommandType.Log, string.Empty)
        {
            this.Tag = tag;
            // Kept as given; no checks on null or empty values.
            this.Message = message;
        }

        /// <summary>
        /// ログを出力するタグです。
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// ログのメッセージです。
        /// </summary>
        public string Message { get; private set; }

        /// <inheritdoc />
        public override bool SetUp(GameObject gameObject)
        {
            // Ignores the passed object, since this command uses no component.
            return true;
        }

        /// <inheritdoc />
        public override void Execute(Engine engine)
        {
            //ログを出力するので、特に何もしない
        }

        /// <inheritdoc />
        public override void Stop(Engine engine)
        {
            //Stop機能では何もしない
        }
    }
}
