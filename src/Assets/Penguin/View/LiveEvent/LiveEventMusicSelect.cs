/*
 * Drives the live event's music-select sub-scene: it fetches event data, fills the event panels,
 * plays the next live's music and routes button presses to other sub-scenes or dialogs. LoadDM
 * runs first and completes only after the event fetch succeeds. OnLoad and LoadAssets then read
 * the same user info for the next live, reward and mission panels. OnLoad stores the next live in
 * nextMusic, which OnStartButton later checks before moving on to supporter selection.
 * BindEntryPoint must be called before OnLoad, because every navigation and title call goes
 * through entryPoint.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.UI;
using Penguin.AsyncRunner;
using Penguin.Extends;
using static Penguin.DM.LiveSelectDM;
using static Penguin.DM.LiveEventDM;
using static Penguin.DM.LocaleDM;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using Penguin.View.LivePrepare;
using Penguin.View.Common.Item;
using Penguin.View.Tutorial;
using Penguin.View.Shop;
using PenguinLoader = Penguin.Loader.AssetLoader;

namespace Penguin.View.LiveEvent
{
	using UserLive = DM.LiveSelectDM.UserLive;
	public class LiveEventMusicSelect : SubSceneBase
	{
		#region OverrideProperty
		/// <summary>
		/// Returning false asks the base scene not to stop the BGM restarter while loading, since
		/// OnLoad resets it to this screen's cue.
		/// </summary>
		public override bool StopBGMRestarterOnLoad
		{
			get
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Null until BindEntryPoint is called; OnLoad and every button handler dereference it.
		/// </summary>
		private EntryPoint entryPoint = null;
		/// <summary>
		/// Set in OnLoad and passed to IsPlayLiveMusic when the start button is pressed.
		/// </summary>
		private UserLive nextMusic = null;

		#region InspectorField
		[SerializeField] private Penguin.View.LivePrepare.LiveInfo liveInfo = null;
		[SerializeField] private MusicInfo musicInfo = null;
		[SerializeField] private LocalizedText eventPoint = null;
		[SerializeField] private LocalizedText nextPoint = null;
		[SerializeField] private EventMission liveEventMission = null;
		[SerializeField] private SimpleButton rankingButton = null;
		[SerializeField] private SimpleButton rewardButton = null;
		[SerializeField] private SimpleButton ruleButton = null;
		[SerializeField] private SimpleButton eventEndButton = null;
		[SerializeField] private GameObject nextRewardDetail = null;
		[SerializeField] private LocalizedText nextRewardItemText = null;
		[SerializeField] private RectTransform nextRewardItemThumbnailContainer = null;
		[SerializeField] private LocalizedText livePoint = null;
		[SerializeField] private SimpleButton startButton = null;
		#endregion

		#region Public Method
		public void BindEntryPoint(EntryPoint e)
		{
			this.entryPoint = e;
		}
		#endregion

		#region OverrideMethod
		/// <summary>
		/// Completes only when the fetch succeeds; on failure it opens the asset-update error
		/// dialog and leaves the completer unfinished.
		/// </summary>
		public override ICompleter LoadDM()
		{
			return new Completer((Action complete) => {
				FetchLiveEvent(() => {
					complete.Invoke();
				  }, () => {
					SystemMessageDialog.NeedUpdateAssetError();
				});
			});
		}

		public override void OnLoad()
		{
			LiveEventUserInfo userInfo = GetLiveEventUserInfoFromMusicSelect();
			var eventInfo = GetLiveEventInfo();

			this.entryPoint.SetTitle(GetTitleString(), eventInfo.Description);
			this.entryPoint.SetActiveUserStatus(true);

			this.nextMusic = GetNextLive();
			// The selected difficulty is also used as an index into Difficulties below, so it must
			// be a valid index for this live.
			this.liveInfo.Setup(this.nextMusic.LiveId, userInfo.SelectLiveDifficulty);

			var livePointCount = this.nextMusic.Difficulties[userInfo.SelectLiveDifficulty].ConsumeLivePoint;
			this.livePoint.text = GetText("live", "ui_View_LiveEvent_LivePoint", livePointCount);

			this.eventPoint.text = userInfo.EventPoint;
			this.nextPoint.text = userInfo.NextRewardPoint;
			this.liveEventMission.Setup(userInfo.EventMissionText, userInfo.EventMissionProgress);

			// Stops any music already playing so the next live's cue can start on its own.
			if (Sound.Instance.IsPlaying(SoundCategory.Music))
			{
				Sound.Instance.Stop(SoundCategory.Music, false);
			}

			SoundCueInfo soundCueInfo = GetNextLiveMusicCueInfo();
			// The cue is started only if it is not already playing, so returning to this screen
			// does not restart it; the restarter is reset to the same cue.
			if (!Sound.Instance.IsPlaying(soundCueInfo))
			{
				Sound.Instance.Play(soundCueInfo);
				BGMRestarter.Reset(soundCueInfo);
			}

			this.musicInfo.Setup();

			// The trigger callback sends the user back if they have not entered the event, or
			// shows an expiry dialog and then goes back once it is dismissed.
			InfoTriggerDM.PushInfoTrigger(SubSceneInfo.LiveEventMusicSelect.SceneName, SubSceneInfo.LiveEventMusicSelect.SubSceneName, () => {
				if (!IsEventEntry())
				{
					this.entryPoint.Back();
				}
				else if (IsLiveEventExpired())
				{
					MessageDialog.Open(GetLiveEventExpiredTitle(), GetLiveEventExpiredMessage(), (CommonDialog.ButtonType b, IMemory p) => {
						this.entryPoint.Back();
						});
				}
			});
		}

		public override IAsyncOperation LoadAssets()
		{
			var userInfo = GetLiveEventUserInfoFromMusicSelect();

			// The detail panel and the thumbnail container are shown only when there is a next
			// reward.
			this.nextRewardDetail.SetActive(userInfo.NextReward != null);
			this.nextRewardItemThumbnailContainer.gameObject.SetActive(userInfo.NextReward != null);
			this.nextRewardItemText.text = userInfo.NextRewardText;
			this.nextRewardItemText.SetLayoutDirty();

			List<IAsyncOperation> asyncList = new List<IAsyncOperation>();

			// The thumbnail prefab is instantiated asynchronously, and LoadAssets returns a
			// combined operation the caller can wait on.
			asyncList.Add(PenguinLoader.LoadAsync<GameObject>(AssetPath.ItemThumbnailPath, (GameObject prefab) => {
				var instance = GameObject.Instantiate(prefab);
				var item = instance.GetComponent<ItemElement>();
				// Passing false keeps the prefab's local transform instead of its world position
				// when it is reparented.
				item.transform.SetParent(this.nextRewardItemThumbnailContainer, false);
				item.ApplyItem(userInfo.NextReward, null, false, false, false);
				var layout = instance.GetComponent<LayoutElement>();
				// Gives the thumbnail a minimum size of 72 by 72 so the container's layout
				// reserves space for it.
				layout.minWidth = 72.0f;
				layout.minHeight = 72.0f;
			}));

			return new MixedAsyncOperation(asyncList.ToArray());
		}
		protected override void OnAwake()
		{
			this.rankingButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnRankingButton);

			this.rewardButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnRewardButton);
			this.ruleButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnRuleButton);
			this.eventEndButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnEventEndButton);
			this.startButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnStartButton);
		}
		#endregion

		/// <summary>
		/// Opens a yes/no dialog for a failure to use live points; Yes opens the shop at the live
		/// point category, and No just closes the dialog.
		/// </summary>
		private void OpenLivePointFailureDialog(string title, string message)
		{
			var _title = title;
			var _message = message;

			var customDialogParameter = new CommonDialogItemBase.CustomDialogParameter();
			customDialogParameter.YesButtonText = LiveEventDM.GetLPShortageYesButtonText();
			customDialogParameter.NoButtonText = LiveEventDM.GetLPShortageNoButtonText();

			MessageDialog.Open(_title, _message, customDialogParameter, CommonDialog.YesNoDialogAttribute, (t, p) => {
				if (t == CommonDialog.ButtonType.Yes)
				{
					ShopDialog.Open(ProductCategory.LivePoint, null, true, null);
				}
				});
		}

		private void OnRewardButton()
		{
			this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.LiveEventReward, null), true);
		}

		private void OnRankingButton()
		{
			this.entryPoint.LoadSubScene(new SubScene(SubSceneInfo.LiveEventRanking, null), true);
		}

		private void OnRuleButton()
		{
			TutorialManager.OpenGuideScene(GuideScene.EventTopFistVisit);
		}

		private void OnEventEndButton()
		{
			// Asks for confirmation before retiring from the event; nothing happens unless the
			// user picks Yes.
			MessageDialog.Open(GetText("live", "ui_View_LiveEvent_LiveEventMusicSelect_1"), GetText("live", "ui_View_LiveEvent_LiveEventMusicSelect_2"), CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton | CommonDialog.DialogAttribute.HorizonLarge, (t, m) =>
				{
					if (t == CommonDialog.ButtonType.Yes)
					{
						// After a successful retire, the jacket is cleared before going back; if
						// the retire fails, the asset-update error dialog opens.
						EventRetire(() => {
							this.musicInfo.ClearJacket();
							this.entryPoint.Back();
						},
					() => {
						SystemMessageDialog.NeedUpdateAssetError();
					});
					}
				});
		}

		private void OnStartButton()
		{
			// Three outcomes: if the live can be played, the supporter-select sub-scene loads with
			// the next live's identifier; for a title and message error, a dialog shows and then
			// the LiveEvent scene reloads without the stack; for a live point failure, the shop
			// dialog is offered.
			IsPlayLiveMusic(this.nextMusic,
				() => {
					this.entryPoint.LoadSubScene(SubSceneInfo.LiveEventSupporterSelect, GetNextLiveIdentifer(), true);
				}, (title, message) => {
					MessageDialog.Open(title, message, (buttonType, param) => {
						Transition.LoadSceneRemoveStack(SceneInfo.LiveEvent);
						});
				}, OpenLivePointFailureDialog);
		}
	}
}
