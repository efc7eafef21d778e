/*
 * Registers this transition with the nearest SubSceneBase ancestor when it wakes and removes it
 * when it finishes, so that subscene tracks the animation during its own transitions.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine;
using System;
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
	public class SubSceneUITransition : UITransitionBase
	{
		private SubSceneBase subSceneBase;

		protected override void OnAwake()
		{

			// 遷移中magnetが意識する必要が無くていいように自身で登録削除する
			subSceneBase = gameObject.GetComponentInParent<SubSceneBase>();
			// With no SubSceneBase ancestor the transition stays unregistered, and OnFinish then
			// does nothing.
			if (subSceneBase != null)
				subSceneBase.AddTransitionAnimation(this);

			base.OnAwake();
		}

		protected override void OnFinish()
		{
			// 遷移中magnetが意識する必要が無くていいように自身で登録削除する
			if (subSceneBase != null)
				subSceneBase.RemoveTransitionAnimation(this);
		}
	}
}
