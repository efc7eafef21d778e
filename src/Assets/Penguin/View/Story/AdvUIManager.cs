/*
 * Handles the story screen's input and menu for NovelKit. The sliding menu button grid, the auto,
 * skip and backlog buttons, Android back, screen clicks and window hiding are each routed to the
 * play-state and mode managers. Screen clicks either fast-forward the current text or release the
 * click and sound waits. Clicks are refused while any wait bit outside `BlockProgressWait`'s
 * exclusions is set.
 */
using System;
using Jackpot;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.Loader;
using Jigbox;
using NovelKit = Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// NovelKit UI及びInput管理
	/// </summary>
	public class AdvUIManager : NovelKit.AdvUIManager
	{
		/// <summary>
		/// Menuボタン閉時xアンカー
		/// </summary>
		static readonly float CloseButtonGridPositionX = 545;
		/// <summary>
		/// Menuボタン開時xアンカー
		/// </summary>
		static readonly float OpenButtonGridPositionX;

		/// <summary>
		/// Skip時のフェード時間
		/// </summary>
		static readonly float SkipFadeTime = 1;

		/// <summary>
		/// Menuボタンが開かれているかどうか
		/// </summary>
		bool isOpenMenu = false;

		//Prefab
		[SerializeField]
		Penguin.Extends.SimpleButton menuButton;
		[SerializeField]
		GameObject autoModeImage;
		[SerializeField]
		GameObject unAutoModeImage;
		[SerializeField]
		GameObject openImage;
		[SerializeField]
		GameObject closeImage;
		[SerializeField]
		GameObject unAutoModeExImage;
		[SerializeField]
		RectTransform buttonGrid;

		/// <summary>
		/// Menu Animation Tween
		/// </summary>
		Jigbox.Tween.TweenVector2 menuAnimationTween;

		/// <summary>
		/// ユーザがWindowを消しているかどうか
		/// </summary>
		/// <value><c>true</c> if was window hide by user; otherwise, <c>false</c>.</value>
		public bool IsUserHide { get; private set; }

		/// <summary>
		/// 構築
		/// </summary>
		public AdvUIManager()
		{
		
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="engine">Engine.</param>
		public override void Init (Jigbox.NovelKit.AdvMainEngine engine)
		{
			windowManager.Uninit ();
			base.Init (engine);
			HideWindow ();
			(windowManager as AdvWindowManager).SetScenarioStatusManager (engine.StatusManager as AdvScenarioStatusManager);
			// A 0.2-second tween moves the button grid by writing each value to
			// `anchoredPosition`.
			menuAnimationTween = new Jigbox.Tween.TweenVector2 ();
			menuAnimationTween.Duration = 0.2f;
			menuAnimationTween.EasingType = Jigbox.Tween.EasingType.EaseInOut;
			menuAnimationTween.MotionType = Jigbox.Tween.MotionType.Linear;
			menuAnimationTween.OnUpdate (new Action<Jigbox.Tween.ITween<Vector2>> ((tween) =>
											{
												buttonGrid.anchoredPosition = tween.Value;
											}));
			menuButton.AddEvent (Jigbox.Components.InputEventType.OnClick, OnClickMenu);
			// `OnClickMenu` toggles the flag, so setting it true first leaves the menu closed and
			// the button images in sync with the mode.
			isOpenMenu = true;
			OnClickMenu ();
			// `BlockProgressWait` equals 65535 & ~(2|4|8|128) = 65393, so screen clicks are
			// blocked by any other wait bit, including load wait 64.
			BlockProgressWait = ushort.MaxValue & ~(2|4|8|AdvScenarioStatusManager.MotionWaitPlayState);
			//シナリオ時の自動送り有効の場合は有効
			if (Penguin.DM.StoryDM.IsEnableStoryAutoPlay()){
				// When story auto-play is enabled, the scenario starts in auto mode.
				statusManager.Mode.SwitchMode(NovelKit.AdvPlayModeManager.PlayMode.Auto);	
				unAutoModeExImage.SetActive (true);
			}
		}

		/// <summary>
		/// WindowをShakeする
		/// </summary>
		/// <param name="time">Time.</param>
		public void ShakeWindow(float time)
		{
			// The starting position is captured so it can be restored when the tween completes.
			var defaultPosition = this.transform.localPosition;
			var amplitude = 100;
			var tween = new Jigbox.Tween.TweenSingle ();
			tween.Begin = 0;
			tween.Final = 1;
			tween.EasingWith(t => t);
			tween.MotionType = Jigbox.Tween.MotionType.Linear;
			tween.Duration = time;
			tween.Interval = 0;
			tween.OnUpdate (t => {
				// Each axis is offset by a random value in [-50, 50], scaled by 1 minus the tween
				// value.
				transform.localPosition =
					defaultPosition
						+ new UnityEngine.Vector3 (UnityEngine.Random.Range (0f, 1f) - 0.5f, UnityEngine.Random.Range (0f, 1f) - 0.5f) * (1 - tween.ValueAt(t.DeltaTime)) * amplitude;
			});
			tween.OnComplete (_ => transform.localPosition = defaultPosition);
			tween.Start ();
		}

		/// <summary>
		/// Androidの戻るボタン押下時の挙動
		/// </summary>
		public void OnBackButton()
		{
			// Back-button priority is: close the backlog, then re-show a hidden window, then call
			// `OnClickAuto` while in auto mode, and otherwise open the skip dialog.
			if (backlogManager.IsShow)
			{
				OnClickBacklog();
			}
			else if (!windowManager.IsShow)
			{
				ShowWindow();
			}
			else if (engine.StatusManager.Mode.IsAuto)
			{
				OnClickAuto();
			}
			else
			{
				this.OnClickSkip();
			}
		}

		/// <summary>
		/// 通常のWindow表示
		/// </summary>
		public override void ShowWindow()
		{
			IsUserHide = false;
			base.ShowWindow ();
		}

		/// <summary>
		/// Menuボタンクリック時の挙動
		/// </summary>
		protected void OnClickMenu()
		{
			// Closed and open images are the reverse of each other, and the auto images follow the
			// current mode.
			isOpenMenu = !isOpenMenu;

			openImage.SetActive (!isOpenMenu);
			closeImage.SetActive (isOpenMenu);
			autoModeImage.SetActive (!engine.StatusManager.Mode.IsAuto);
			unAutoModeImage.SetActive (engine.StatusManager.Mode.IsAuto);
			unAutoModeExImage.SetActive (engine.StatusManager.Mode.IsAuto);
			// `OpenButtonGridPositionX` has no initializer, so the open target X is 0 and the
			// closed target X is 545.
			var to = OpenButtonGridPositionX;
			if (!isOpenMenu)
			{
				to = CloseButtonGridPositionX;
			}
			// The tween starts from the current position, so a click in the middle of an animation
			// reverses it smoothly.
			menuAnimationTween.Begin = buttonGrid.anchoredPosition;
			menuAnimationTween.Final = new Vector2 (to, buttonGrid.anchoredPosition.y);
			menuAnimationTween.Start ();
		}

		/// <summary>
		/// Autoボタンクリック時の挙動
		/// </summary>
		[AuthorizedAccess]
		protected override void OnClickAuto()
		{
			if (!engine.IsPlaying)
			{
				return;
			}
			// The menu is closed after switching mode.
			statusManager.Mode.SwitchMode(NovelKit.AdvPlayModeManager.PlayMode.Auto);

			isOpenMenu = true;
			OnClickMenu ();
			// When text is fully shown and waiting for a click, the click wait is released so auto
			// mode can advance without input.
			if (WindowManager.IsEndShowText)
			{
				if (statusManager.State.IsWait(NovelKit.AdvPlayStateManager.PlayState.WaitClick))
				{
					statusManager.State.WaitRelease(NovelKit.AdvPlayStateManager.PlayState.WaitClick);
				}
			}
		}

		/// <summary>
		/// スキップ時の処理
		/// </summary>
		[AuthorizedAccess]
		protected override void OnClickSkip()
		{
			// When auto mode is on, `OnClickAuto` runs before the dialog opens.
			if (engine.StatusManager.Mode.IsAuto)
			{
				OnClickAuto();
			}

			isOpenMenu = true;
			OnClickMenu ();

			MessageDialog.Open (
				DM.LocaleDM.GetText("story","ui_View_Story_AdvUIManager_1"), //"スキップしますか"
				DM.LocaleDM.GetText("story","ui_View_Story_AdvUIManager_2"),
				CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.YesButton,
				(type, param) =>
				{
					// On Yes, the screen fades to white over one second while the state waits for
					// the same time. A guarded loading indicator is shown, and after that second
					// it is hidden and the scenario ends.
					if (type == CommonDialog.ButtonType.Yes)
					{
						(engine.FadeManager as AdvFadeManager).BeginFade(SkipFadeTime, UnityEngine.Color.white, false, true);
						engine.StatusManager.State.WaitTime(SkipFadeTime);
						Penguin.View.Common.Loading.Show (Penguin.View.Common.Loading.LoadingType.Guarded);
						Scheduler.DelaySeconds (SkipFadeTime, () => 
						    {
								Penguin.View.Common.Loading.Hide (Penguin.View.Common.Loading.LoadingType.Guarded);
								engine.EndScenario ();
							});
					}
				});
		}

		/// <summary>
		/// バックログクリック時の挙動
		/// </summary>
		[AuthorizedAccess]
		protected override void OnClickBacklog()
		{
			if (statusManager.Mode.IsAuto)
			{
				OnClickAuto();
			}
			// Voice is stopped after the backlog toggles, whichever way it toggles.
			base.OnClickBacklog();
			engine.SoundManager.StopVoice();

			var characters = engine.ObjectManager.GetByType(NovelKit.AdvObjectBase.ObjectType.Character);
			foreach (var character in characters)
			{
				// Every Character object is cast to `AdvObjectLive2D`; any other type throws here.
				var live2d = (AdvObjectLive2D)character;
				// Lip sync is off while the backlog is shown, and motions are ended when it opens.
				live2d.SetLipSyncEnabled(!backlogManager.IsShow);
				if(backlogManager.IsShow)
				{
					live2d.MotionEnd();
				}
			}
		}

		/// <summary>
		/// Window非表示時の挙動
		/// </summary>
		[AuthorizedAccess]
		protected override void OnHideWindow()
		{
			if (!engine.IsPlaying)
			{
				return;
			}
			if (engine.StatusManager.Mode.IsAuto)
			{
				// In auto mode, the full text is shown before the window is hidden.
				windowManager.ActiveWindow.TextController.ShowTextAll();
			}
			// `IsUserHide` lets the next screen click bring the window back instead of advancing.
			IsUserHide = true;
			HideWindow();
		}

		/// <summary>
		/// 画面クリック時の挙動
		/// </summary>		
		[AuthorizedAccess]
		protected override void OnClickScreen()
		{
			// Checks run in order: not playing or backlog open, restoring a user-hidden window,
			// closing an open menu, blocking wait bits, auto mode. Each one ends the click early.
			if(!engine.IsPlaying || backlogManager.IsShow)
			{
				return;
			}

			if(!windowManager.IsShow && IsUserHide)
			{
				ShowWindow();
				return;
			}
			if(isOpenMenu)
			{
				OnClickMenu();
				return;
			}
			
			//イベント進行が禁止のイベント
			if (statusManager.State.IsWait(BlockProgressWait))
			{
				return;
			}
			if (statusManager.Mode.IsAuto)
			{
				return;
			}

			SingletonMonoBehaviour<Sound>.Instance.Play (DM.SoundDM.GetCueInfo(DM.Dbapi.SoundEvent.StoryNextWord));

			//テキスト表示が完了していないか、クリック待ち状態でない
			if (!windowManager.IsEndShowText || !statusManager.State.IsWait(NovelKit.AdvPlayStateManager.PlayState.WaitClick))
			{
				// While text is still typing or not yet waiting for a click, this fast-forwards to
				// the next click wait and finishes movements, delays and text display.
				engine.Player.ExecuteToWaitClick();
				engine.MovementManager.EndAll ();
				engine.Player.DelayManager.EndAll ();
				windowManager.ActiveWindow.TextController.ShowTextAll();
			}
			else
			{
				// Otherwise, character voices are disabled and the click and sound waits are
				// released, which moves on to the next command.
				var characters = engine.ObjectManager.GetByType(NovelKit.AdvObjectBase.ObjectType.Character);
				foreach (var character in characters)
				{
					(character as AdvObjectLive2D).EnableVoice = false;
				}
				statusManager.State.WaitRelease(NovelKit.AdvPlayStateManager.PlayState.WaitClick);
				statusManager.State.WaitRelease(NovelKit.AdvPlayStateManager.PlayState.WaitSound);
			}
			(statusManager as AdvScenarioStatusManager).MotionClear();
			// Motion waits were cleared above whichever branch ran; voice is stopped only when
			// `stopVoiceWithClick` is set.
			if (stopVoiceWithClick)
			{
				engine.SoundManager.StopVoice();
			}
		}

		/// <summary>
		/// プレイモードの変化に呼ばれるコールバック
		/// </summary>
		/// <param name="mode"></param>
		protected override void OnPlayModeChange(NovelKit.AdvPlayModeManager.PlayMode mode)
		{
			// Forwards the new mode to the window manager so each text controller can switch
			// between its normal and auto effects.
			base.OnPlayModeChange(mode);
			(windowManager as AdvWindowManager).OnPlayModeChange(mode);
		}
	}
}
