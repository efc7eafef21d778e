/*
 * ScriptableObject asset that holds the effect command models for the signal sent just before a
 * live.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {
	/// <summary>
	/// ライブ直前信号に渡すコマンドのリスト
	/// </summary>
	public class BeforeLiveEffectCommands : ScriptableObject {
		/// <summary>
		/// Private, and this class exposes no accessor for it.
		/// </summary>
		private EffectCommandModel[] commandModels;
	}
}
