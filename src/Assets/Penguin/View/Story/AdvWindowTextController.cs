/*
 * Extends NovelKit window text with play-mode effects and a click marker. After text finishes, a
 * coroutine holds the marker back until the motion wait bit is cleared. `SetScenarioStatusManager`
 * must be called before that coroutine runs, and `OnPlayModeChange` keeps the normal and auto
 * effect objects in step with the mode.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Live2D;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using NovelKit = Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// Window上のText制御
	/// </summary>
	public class AdvWindowTextController : NovelKit.AdvWindowTextController
	{
		/// <summary>
		/// 状態管理
		/// </summary>
		AdvScenarioStatusManager statusManager;

		/// <summary>
		/// プレイモード
		/// </summary>
		NovelKit.AdvPlayModeManager.PlayMode currentPlayMode;

		/// <summary>
		/// モーション待機のコルーチン
		/// </summary>
		Coroutine waitForMotionCoroutine;

		/// <summary>
		/// ノーマルモード用エフェクト
		/// </summary>
		[SerializeField]
		GameObject normalModeEffect;

		/// <summary>
		/// オートモード用エフェクト
		/// </summary>
		[SerializeField]
		GameObject autoModeEffect;

		/// <summary>
		/// テキストの初期化
		/// </summary>
		/// <param name="onEndShowText">テキスト表示終了時の処理</param>
		/// <param name="newLineTag">Newline tag.</param>
		public override void Init(Func<bool> onEndShowText, string newLineTag)
		{
			// Effects follow the last mode received; before any mode change, this is the enum's
			// default value.
			base.Init(onEndShowText, newLineTag);
			normalModeEffect.SetActive(currentPlayMode != NovelKit.AdvPlayModeManager.PlayMode.Auto);
			autoModeEffect.SetActive(currentPlayMode == NovelKit.AdvPlayModeManager.PlayMode.Auto);
		}

		/// <summary>
		/// ScenarioStatusManagerの設定
		/// </summary>
		public void SetScenarioStatusManager(AdvScenarioStatusManager statusManager)
		{
			this.statusManager = statusManager;
		}

		/// <summary>
		/// プレイモードの変化を受け取る
		/// </summary>
		/// <param name="mode"></param>
		public void OnPlayModeChange(NovelKit.AdvPlayModeManager.PlayMode mode)
		{
			currentPlayMode = mode;
			normalModeEffect.SetActive(currentPlayMode != NovelKit.AdvPlayModeManager.PlayMode.Auto);
			autoModeEffect.SetActive(currentPlayMode == NovelKit.AdvPlayModeManager.PlayMode.Auto);
		}

		/// <summary>
		/// テキストを出力する
		/// </summary>
		/// <param name="info">出力するテキストの情報</param>
		public override void SetText(TextInfo info)
		{
			// A pending motion wait from the previous text is stopped so it cannot show the marker
			// over the new text.
			base.SetText(info);
			if (waitForMotionCoroutine != null)
			{
				StopCoroutine(waitForMotionCoroutine);
				waitForMotionCoroutine = null;
			}
			// In auto mode, text set while the object is inactive in the hierarchy is shown in
			// full at once.
			if (currentPlayMode == NovelKit.AdvPlayModeManager.PlayMode.Auto && !this.gameObject.activeInHierarchy)
			{
				ShowTextAll();
			}
		}

		protected override bool SetTextA(TextInfo info)
		{
		    // The label is rewritten only when it changes. With auto-hide on, an empty label hides
		    // its root, and a non-empty label re-activates it.
		    if (labelText != null && labelText.Text != info.Label)
		    {
		        labelText.Text = info.Label;
		        if (isAutoHideLabel && string.IsNullOrEmpty(info.Label))
		        {
		            labelRoot.SetActive(false);
		        }
		        else if (!labelRoot.activeSelf)
		        {
		            labelRoot.SetActive(true);
		        }
		    }

		    // A caption speed of 0 or less shows all text at once, and true is returned to report
		    // that.
		    var isInstantly = captionSpeed <= 0;
		    if (isInstantly)
		    {
		        currentIndex = textLength;
		        EndShowText();
		    }
		    else if (clickMarker != null && currentPlayMode != NovelKit.AdvPlayModeManager.PlayMode.Auto)
		    {
		        // While text is typing, the click marker is hidden, except in auto mode.
		        clickMarker.SetActive(false);
		    }
		    return isInstantly;
		}

	    protected override void EndShowText()
		{
			mainText.VisibleLength = textLength;

			var isFreeze = true;
			// Without an `onEndShowText` handler, `isFreeze` stays true, so the marker wait always
			// starts.
			if (onEndShowText != null)
			{
				isFreeze = onEndShowText();
			}
			
			if (clickMarker != null && isFreeze)
			{
				waitForMotionCoroutine = StartCoroutine(WaitForMotion());
			}
		}

		protected override void Update()
		{
			base.Update ();
			if (Penguin.View.Common.Dialog.Base.ExistAnyDialog ()) {
				var vv = MainText.VisibleMaxIndex;
			}
		}

	    IEnumerator WaitForMotion()
		{
			// Polls once per frame until the motion wait bit is released by `MotionEnd` reaching
			// zero or by `MotionClear`, then shows the click marker.
			while (statusManager.State.IsWait(AdvScenarioStatusManager.MotionWaitPlayState))
			{
				yield return null;
			}
			clickMarker.SetActive(true);
		}
	}
}
