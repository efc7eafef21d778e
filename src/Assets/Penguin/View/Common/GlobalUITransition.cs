/*
 * A transition animation that registers itself with the enclosing EntryPointBase when it wakes and
 * unregisters when it finishes. The serialized useSubScenes list decides, for each subscene
 * change, whether its fade-in or fade-out should play.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;
using System;
using System.Collections.Generic;
using Jigbox.Components;
using Jigbox.Delegatable;
using Jigbox.Tween;
using Penguin.Extends;
using Penguin.View;
using Penguin.View.Common;
using Penguin.View.Common.Canvas;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Penguin.View.Common
{
	public class GlobalUITransition : UITransitionBase
	{
		/// <summary>
		/// Set in OnAwake and kept so that OnFinish unregisters from the same entry point; it stays
		/// null when there is no EntryPointBase ancestor.
		/// </summary>
		private EntryPointBase entryPointBase;

		[SerializeField]
		private List<SubSceneBase> useSubScenes;

		/*
		設定パターン
		1. SubSceneに追加しておきたいものがある場合
			- 親にSubSceneがいる場合
				SubSceneTransitionとして処理(特異ケース扱い)
			- 親にSubSceneがいない場合
				Countは0で、Start/End制御で自由にして良い
			- 配置箇所: 共通ではなくSubSceneごとにおく
			- どちらもfalseの場合
				固定で表示するTransitionとして処理

		2. 通常動作の場合
			- 共通トランジションとして登録され、指定したSubSceneに到達時のみ動作する
			- 配置箇所: Common/Transitionに配置しておく
		*/

		public bool IsPlayFadeIn(SubSceneBase prev, SubSceneBase next)
		{
			if (!useFadeIn)
				return false;

			// With no listed subscenes and no fade-in animation, the fade-in plays on every
			// change.
			if (useSubScenes.Count == 0 && !IsFadeInAnimation)
				return true;

			if (useSubScenes.Contains(next))
			{
				// When moving between two listed subscenes with an animated fade-in, the fade-in
				// is not played again.
				if (useSubScenes.Contains(prev) && IsFadeInAnimation)
					return false;

				return true;
			}

			return false;
		}

		public bool IsPlayFadeOut(SubSceneBase prev, SubSceneBase next)
		{
			if (!useFadeOut)
				return false;

			// With no listed subscenes, it fades out only when there is no next subscene.
			if (next == null && useSubScenes.Count == 0)
				return true;

			if (useSubScenes.Contains(prev))
			{
				// It stays shown while moving between two listed subscenes and fades out only when
				// leaving the listed set.
				if (useSubScenes.Contains(next))
					return false;

				return true;
			}

			return false;
		}

		protected override void OnAwake()
		{
			// magnetとかを意識させたくないので自身で登録削除する
			entryPointBase = gameObject.GetComponentInParent<EntryPointBase>();
			if (entryPointBase != null)
				entryPointBase.AddTransitionAnimation(this);

			base.OnAwake();
		}

		protected override void OnFinish()
		{
			// magnetとかを意識させたくないので自身で登録削除する
			if (entryPointBase != null)
				entryPointBase.RemoveTransitionAnimation(this);
		}
	}
}
