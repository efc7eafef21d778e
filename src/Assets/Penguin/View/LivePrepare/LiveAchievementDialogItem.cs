/*
 * Shows a full-screen dialog with a live's high score, max combo and clear count, plus achievement
 * cells for each of the three, and animates the cells whose stages were just achieved.
 * CreateParameter packs the arguments into a memory that Setup reads back. OnOpen then builds the
 * cells and, one frame later, starts their animations one after another. A pending-animation
 * counter blocks closing until every animation has reported back; the last report opens a reward
 * message. Tapping skips running animations, and once the message is confirmed a tap closes the
 * dialog and invokes the callback.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using UnityEngine;
using Penguin.Extends;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;

namespace Penguin.View.LivePrepare
{
	public class LiveAchievementDialogItem : FullScreenDialogItemBase
	{
		/// <summary>
		/// These keys link CreateParameter to Setup, so both must use the same key for each value.
		/// </summary>
		private static readonly string LiveIdKey = "LiveIdKey";
		private static readonly string LiveDifficultyParamKey = "LiveDifficultyKey";
		private static readonly string JustNowAchievedLiveAchievementsKey = "JustNowAchievedLiveAchievementsKey";
		private static readonly string CallbackKey = "CallbackKey";
		private static readonly string UseBackButtonKey = "UseBackButtonKey";

		[SerializeField] private LiveInfo liveInfo;
		[SerializeField] private GameObject cellPrefab;
		[SerializeField] private Transform scoreContainer;
		[SerializeField] private Transform comboContainer;
		[SerializeField] private Transform countContainer;
		[SerializeField] private LocalizedText highScore;
		[SerializeField] private LocalizedText maxCombo;
		[SerializeField] private LocalizedText clearCount;
		[SerializeField] private GameObject achievedIconPrefab;
		[SerializeField] private GameObject tapScreenObject;
		[SerializeField] private SimpleButton tapScreenButton;
		private Animator tapScreenAnimator;
		[SerializeField] private GameObject tapScreenAnimatorObj;
		[SerializeField] private Transform tapScreenAnimatorRoot;
		private LiveDifficulty difficulty;
		private LiveSelectDM.JustNowAchievedLiveAchievements justNowAchievedLiveAchievements;
		private Action callback;
		private int liveId;
		/// <summary>
		/// Counts new-reward cells whose animation has not yet reported back; while it is nonzero,
		/// OnBack does nothing.
		/// </summary>
		private int waitCount;
		private bool isOpened;
		private const float AnimationDelay = 0.4f;
		/// <summary>
		/// Start delay for the next animated cell, raised by AnimationDelay after each one: three
		/// cells start at 1.0, 1.4 and 1.8 seconds.
		/// </summary>
		private float animationDelay = 1.0f;
		private HashSet<LiveAchievementCell> liveAchievementCellSet = new HashSet<LiveAchievementCell>();
		private bool useBackButton = false;
		/// <summary>
		/// Whether a tap may close the dialog; it is false from the moment a new reward is found
		/// until the reward message's Yes button is pressed.
		/// </summary>
		private bool isCloseRewardDialog = false;

		public override string Title
		{
			get { return LiveSelectDM.GetLiveAchievementTitle(); }
		}

		public override bool HasBackButton
		{
			get { return this.useBackButton; }
		}

		/// <summary>
		/// ダイアログで表示する場合のパラメーター
		/// </summary>
		public static IMemory CreateParameter(int liveId, LiveDifficulty difficulty, bool useBackButton, LiveSelectDM.JustNowAchievedLiveAchievements justNowAchievedLiveAchievements = null, Action callback = null)
		{
			var m = new Jackpot.Memory();
			m.Set(LiveIdKey, liveId);
			m.Set(LiveDifficultyParamKey, difficulty);
			m.Set(JustNowAchievedLiveAchievementsKey, justNowAchievedLiveAchievements);
			m.Set(CallbackKey, callback);
			m.Set(UseBackButtonKey, useBackButton);
			return m;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public override void Setup(IMemory parameter)
		{
			base.Setup(parameter);

			this.liveId = parameter.Get<int>(LiveIdKey);
			this.difficulty = parameter.Get<LiveDifficulty>(LiveDifficultyParamKey);
			this.justNowAchievedLiveAchievements = parameter.Get<LiveSelectDM.JustNowAchievedLiveAchievements>(JustNowAchievedLiveAchievementsKey);
			this.callback = parameter.Get<Action>(CallbackKey);
			this.useBackButton = parameter.Get<bool>(UseBackButtonKey);

			// The tap-to-close overlay appears only when there is no back button, and only then
			// does its animator get the "nonframed" trigger.
			this.tapScreenObject.SetActive(!this.useBackButton);
			this.tapScreenAnimator = Instantiate(tapScreenAnimatorObj, tapScreenAnimatorRoot).GetComponent<Animator>();
			if (this.tapScreenObject.activeSelf)
			{
				this.tapScreenAnimator.SetTrigger("nonframed");
			}

			// Closing by tap is allowed by default; SetupAchievementCells clears this when any
			// cell holds a new reward.
			this.isCloseRewardDialog = true;
		}

		public override void OnOpen()
		{
			this.isOpened = true;
			SetupContent();

			Scheduler.DelayFrame(() =>
			{
				PlayNewRewardAnimation();
			});
		}

		public override void OnBack()
		{
			// Back is ignored while animations are pending or before OnOpen has run.
			if (this.waitCount != 0 || !this.isOpened) return;
			this.callback.NullSafeInvoke();
			base.OnBack();
		}
		
		private void SetupContent()
		{
			this.liveAchievementCellSet.Clear();

			this.liveInfo.Setup(this.liveId, this.difficulty);

			var a = LiveSelectDM.GetUserLiveAchievement(this.liveId, this.difficulty);

			this.highScore.text = a.HighScore.ToString();
			this.maxCombo.text = a.MaxCombo.ToString();
			this.clearCount.text = a.ClearCount.ToString();

			// With no just-achieved data, no cell is marked new, so nothing animates and the
			// dialog can close at once.
			SetupAchievementCells(this.scoreContainer, a.HighScoreAchievements, this.justNowAchievedLiveAchievements == null ? null : this.justNowAchievedLiveAchievements.HighScoreAchivements);
			SetupAchievementCells(this.comboContainer, a.MaxComboAchievements, this.justNowAchievedLiveAchievements == null ? null : this.justNowAchievedLiveAchievements.MaxComboAchivements);
			SetupAchievementCells(this.countContainer, a.ClearCountAchievements, this.justNowAchievedLiveAchievements == null ? null : this.justNowAchievedLiveAchievements.ClearCountAchivements);

			this.tapScreenButton.AddEvent(InputEventType.OnClick, this.OnClick);
		}
		
		private void SetupAchievementCells(Transform container, List<LiveSelectDM.LiveAchievement> achievements, IList<LiveAchievementStage> newRewardStages)
		{
			for (var i = 0; i < achievements.Count; i++)
			{
				// A cell counts as new when its stage appears in the just-achieved list for the
				// same category.
				var isRewardReceived = newRewardStages == null ? false : newRewardStages.Contains(achievements[i].Stage);
				var cell = Instantiate(this.cellPrefab).GetComponent<LiveAchievementCell>();
				cell.gameObject.SetActive(true);
				cell.Setup(achievements[i], this.achievedIconPrefab, isRewardReceived);

				if (isRewardReceived)
				{
					// アニメーションが新規に予約されたものであればアニメーション待機対象とする
					this.liveAchievementCellSet.Add(cell);
					this.waitCount++;
					this.BackKeyDisabled = true;
					this.isCloseRewardDialog = false;
				}

				// Passing false keeps the prefab's local layout instead of its world position
				// under the container.
				cell.transform.SetParent(container, false);
			}
		}

		private void AnimationCallback()
		{
			// Only the last report opens the message: with three cells, the count falls to 2, then
			// 1, and fires on 0.
			if (--this.waitCount <= 0)
			{
				//報酬獲得時にダイアログ表示
				string title = LocaleDM.GetText("live", "ui_View_LivePrepare_LiveAchievementDialogItem_2");
				MessageDialog.Open(title,
					this.justNowAchievedLiveAchievements.Message,
					CommonDialog.DialogAttribute.YesButton,
					delegate(CommonDialog.ButtonType t, IMemory p){ if(t == CommonDialog.ButtonType.Yes) { this.isCloseRewardDialog = true; } });

				this.BackKeyDisabled = false;
			}
		}

		private void PlayNewRewardAnimation()
		{
			foreach (var cell in this.liveAchievementCellSet)
			{
				// Each cell reports back through AnimationCallback, which is what lowers
				// waitCount.
				cell.PlayAnimation(this.animationDelay, AnimationCallback);
				this.animationDelay += AnimationDelay;
			}
		}

		private void OnClick()
		{
			// While animations are pending, a tap skips them instead of closing.
			if (this.waitCount > 0)
			{
				// 待機中の時はスキップ（AnimationCallbackが呼ばれる）
				foreach (var cell in this.liveAchievementCellSet)
				{
					cell.SkipAnimation();
				}
			}
			else if(this.isCloseRewardDialog == true)
			{
				// 待機が完了したら閉じる
				OnBack();
			}
		}
	}
}
