/*
 * Creates a full-screen touch layer on the forefront canvas with a skip button and a touch button,
 * and forwards each button's click to a settable callback. CreateController loads and places the
 * prefab, and OnAwake wires the clicks when the component wakes.
 */
using System;
using UnityEngine;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Canvas;

namespace Penguin.View.Gacha
{
	/// <summary>
	/// ガチャ前演出のボタン表示
	/// </summary>
	public class GachaAnimationTouch : ViewBase
	{
		/// <summary>
		/// シーンをスキップするボタン
		/// </summary>
		[SerializeField]
		private	SimpleButton	skipButton;
		/// <summary>
		/// シーンをスキップするボタン
		/// </summary>
		public	SimpleButton	SkipButton { get { return skipButton; } }
		/// <summary>
		/// タッチボタン
		/// </summary>
		[SerializeField]
		private	SimpleButton	touchButton;
		/// <summary>
		/// タッチボタン
		/// </summary>
		public	SimpleButton	TouchButton { get { return touchButton; } }

		/// <summary>
		/// タッチボタン押下時のイベント
		/// </summary>
		public	Action	OnTouchButtonClick	{ get; set; }
		/// <summary>
		/// スキップボタン押下時のイベント
		/// </summary>
		public	Action	OnSkipButtonClick	{ get; set; }

		/// <summary>
		/// インスタンス生成
		/// </summary>
		/// <returns>表示用インスタンス</returns>
		public static GachaAnimationTouch CreateController()
		{
			GameObject canvas	= SingletonMonoBehaviour<ForefrontCanvas>.Instance.Canvas;
			GameObject prefab	= AssetLoader.Load<GameObject>(AssetPath.GachaAnimationTouchPath);
			GameObject instance	= GameObject.Instantiate(prefab) as GameObject;

			instance.transform.SetParent(canvas.transform, false);
			// As the first sibling it is drawn before, and so behind, the canvas's other children.
			instance.transform.SetAsFirstSibling();

			// オブジェクトのサイズ設定
			RectTransform	rectTransform	= instance.GetComponent<RectTransform>();
			// Anchors spanning 0 to 1 with a zero size delta stretch the object to fill the
			// canvas.
			rectTransform.anchorMin			= Vector2.zero;
			rectTransform.anchorMax			= Vector2.one;
			rectTransform.pivot				= Vector2.one * 0.5f;
			rectTransform.sizeDelta			= Vector2.zero;

			return instance.GetComponent<GachaAnimationTouch>();
		}

		/// <summary>
		/// 生成直後に呼ばれる
		/// </summary>
		protected override void OnAwake ()
		{
			// Each lambda reads the callback property at click time, so handlers assigned after
			// creation still fire.
			SkipButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
				{
					ActionExtends.NullSafeInvoke(OnSkipButtonClick);
				});

			TouchButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
				{
					ActionExtends.NullSafeInvoke(OnTouchButtonClick);
				});
			// A disabled touch button is drawn white with zero alpha.
			TouchButton.DisableColor	= new Color(1f, 1f, 1f, 0f);
		}
	}
}
