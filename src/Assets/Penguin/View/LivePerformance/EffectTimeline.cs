/*
 * A ScriptableObject asset that stores serialized command models and, on the first read of
 * Commands, turns each one into an effect command through EffectCommandFactory. The built array is
 * cached, so later reads return the same command instances.
 */
using UnityEngine;
using System.Collections;
using Penguin.DM;
using System.Collections.Generic;

namespace Penguin.View.LivePerformance {
    /// <summary>
    /// ライブ演出の生成を担うクラスです。
    /// 要は<see cref="EffectCommand"/>を保持して、<see cref="Commands"/>で<see cref="EffectCommand"/>のリストを返します
    /// </summary>
	public class EffectTimeline : ScriptableObject {
        public EffectCommandModel[] CommandModels;
        
        private IList<BaseEffectCommand> commands;

        /// <summary>
        /// <see cref="EffectCommandFactory"/>に<see cref="EffectCommandModel"/>を渡して生成した<see cref="EffectCommand"/>のリストを返します。生成は初回のみ行います。
        /// </summary>
        public IList<BaseEffectCommand> Commands {
			get {
                if (commands == null) {
                    // Commands is sized to the number of models, so commands[i] is always built
                    // from CommandModels[i]. An empty model array caches an empty, non-null array,
                    // so it is not rebuilt. Changes to CommandModels after the first read are not
                    // picked up.
                    commands = new BaseEffectCommand[CommandModels.Length];
                    for (int i = 0; i < CommandModels.Length; i++) {
                        var model = CommandModels[i];
                        commands[i] = EffectCommandFactory.CommandFactory(model);
                    }
                }
                return commands;
            }
		}
	}
}
