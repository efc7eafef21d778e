/*
 * Runs the deck selection screen shown before a live. Setup(object) reads the chosen live, the
 * supporter and any saved deck index, live point index and auto flag from a Jackpot.Memory. OnLoad
 * then builds the UI, placing a recommended deck at index 0 ahead of the user's decks. Swiping
 * between decks calls OnChangeDeck, which refreshes the labels and schedules a delayed deck voice.
 * Leaving for another screen, cycling live points or toggling auto mode writes the current choices
 * back through UpdateSubSceneParam, so a return restores them. LoadAssets needs liveIdentifer from
 * Setup(object) and the transitionEffect that PreLoadAssets instantiates, so both must have run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Card;
using Penguin.View.Common;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Dialog;
using Penguin.View.Settings;
using Penguin.View.LiveEvent;
using Penguin.View.Shop;
using Penguin.View.Tutorial;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class LiveDeckSelect : SubSceneBase
	{
		/// <summary>
		/// Set through BindEntryPointBase. It must be bound before OnLoad, which calls
		/// OpenTutorialDialogs on it without a null check.
		/// </summary>
		protected EntryPointBase entryPointBase;

		[SerializeField]
		private SceneTitle title;

		[SerializeField]
		private LiveInfo liveInfo;

		[SerializeField]
		private SimpleButton liveSettingsButton;

		/// <summary>
		/// Every label in this array gets the same boost text in SetupConsumeLivePointLabel.
		/// </summary>
		[SerializeField]
		private LocalizedText[] consumeLivePointTextList;

		[SerializeField]
		private SimpleButton consumeLivePointButton;

		[SerializeField]
		private TextView consumeLivePointBoostText;

		/// <summary>
		/// Every element gets the deck name. Element 0 is shown for user decks and element 1 for
		/// the recommended deck.
		/// </summary>
		[SerializeField]
		private LocalizedText[] deckNameList;

		[SerializeField]
		private DeckComponent deckComponent;

		[SerializeField]
		private SimpleButton detailButton;

		[SerializeField]
		private CenterCardInfo userCenterCard;

		[SerializeField]
		private CenterCardInfo supporterCenterCard;

		[SerializeField]
		private LiveStartButton startButton;

		[SerializeField]
		private GameObject autoModeArea;

		[SerializeField]
		private SimpleToggle autoModeToggle;

		[SerializeField]
		private LiveAbilityIndicator abilityIndicator;

		/// <summary>
		/// A scene instance created from the prefab loaded in PreLoadAssets. LoadAssets passes it
		/// the jacket and name, and the start flow fades it out.
		/// </summary>
		private LivePrepareTransitionEffect transitionEffect;

		/// <summary>
		/// Index 0 is always the recommended deck, with the user's decks after it. Indexes here are
		/// therefore one higher than in DeckCardDM.GetDecks.
		/// </summary>
		private IList<Deck> decks;

		/// <summary>
		/// Built in Setup in the same order as decks, and read by deck index in OnChangeDeck.
		/// </summary>
		private IList<LiveDeckSelectDM.LiveDeckSelectDetail> details;

		private Deck recommendDeck;

		/// <summary>
		/// Stays None until the first OnChangeDeck. After that it is RecommendMode at index 0 and
		/// EditMode for any other index.
		/// </summary>
		private DeckMode currentDeckMode;

		private LiveSelectDM.LiveIdentifer liveIdentifer;

		private LiveSupporterSelectDM.LiveSupporter liveSupporter;

		private Deck currentDeck;

		/// <summary>
		/// Selectable live point costs for this live. Entry 0 is the base cost and is also the
		/// divisor for the boost ratio.
		/// </summary>
		private List<int> livePointList;

		private bool autoModeValue;

		/// <summary>
		/// Index into livePointList, where 0 means no boost. It stays 0 whenever boosting is
		/// disabled.
		/// </summary>
		private int selectlivePointIndex;

		private bool enableAutoPlayMusicByMaster;

		private bool enableAutoPlayMusicByClear;

		private bool enableBoostPlayMusic;

		private int currentDeckIndex;

		/// <summary>
		/// -1 means no deck index was saved, so Setup falls back to the deck mode.
		/// </summary>
		private int initialDeckIndex;

		/// <summary>
		/// The voice cue of the last deck change. It is unloaded before being replaced and again
		/// after the live start voice ends.
		/// </summary>
		private SoundCueInfo deckChangeCue;

		/// <summary>
		/// Milliseconds to wait after a deck change before its voice plays.
		/// </summary>
		private static readonly int DeckVoicePlayDelayTime = 750;

		/// <summary>
		/// Replaced on every deck change after finishing the previous one, so only the last change
		/// inside the delay plays a voice.
		/// </summary>
		private Jackpot.IScheduler deckVoiceScheduler;

		/// <summary>
		/// Created in OnAwake to rewrite consumeLivePointBoostText. OnFinish stops it if it is
		/// still working.
		/// </summary>
		private Jackpot.IScheduler boostLpScheduler;

		/// <summary>
		/// Public so callers can build the Memory that Setup(object) reads. UpdateSubSceneParam
		/// writes it back under the same key.
		/// </summary>
		public static readonly string LiveIdentiferParamKey = "LiveIdentiferParamKey";

		public static readonly string LiveSupporterParamKey = "LiveSupporterParamKey";

		/// <summary>
		/// Used only by UpdateSubSceneParam to save and by Setup(object) to restore.
		/// </summary>
		private static readonly string DeckIndexKey = "DeckIndex";

		private static readonly string LivePointIndexKey = "LivePointIndex";

		private static readonly string IsAutoModeKey = "IsAutoMode";

		public override bool StopBGMRestarterOnLoad
		{
			get
			{
				return false;
			}
		}

		public override string TransitionAssetPath
		{
			get
			{
				return AssetPath.ClearFadeTransitionPath;
			}
		}

		public void BindEntryPointBase(EntryPointBase e)
		{
			entryPointBase = e;
		}

		/// <summary>
		/// Loads the deck group prefab and the transition effect in parallel, and returns one
		/// operation that tracks both.
		/// </summary>
		public IAsyncOperation PreLoadAssets()
		{
			List<IAsyncOperation> list = new List<IAsyncOperation>();
			list.Add(AssetLoader.LoadAsync(AssetPath.DeckGroupPath, delegate(GameObject prefab)
			{
				deckComponent.DeckGroupPrefab = prefab;
			}));
			string transitionEffectAssetsPath = LiveDeckSelectDM.GetTransitionEffectAssetsPath();
			list.Add(AssetLoader.LoadAsync(transitionEffectAssetsPath, delegate(LivePrepareTransitionEffect prefab)
			{
				transitionEffect = Object.Instantiate(prefab);
			}));
			return new MixedAsyncOperation(list.ToArray());
		}

		public override IAsyncOperation LoadAssets()
		{
			return AssetLoader.LoadAsync(liveIdentifer.Live.JacketImageAssetPath, delegate(Texture2D texture)
			{
				transitionEffect.Setup(texture, liveIdentifer.Live.Name);
			});
		}

		public override void Setup(object param)
		{
			// Throws InvalidCastException if the parameter is not a Jackpot.Memory.
			Jackpot.Memory memory = (Jackpot.Memory)param;
			liveIdentifer = memory.Get<LiveSelectDM.LiveIdentifer>(LiveIdentiferParamKey);
			liveSupporter = memory.Get<LiveSupporterSelectDM.LiveSupporter>(LiveSupporterParamKey);
			initialDeckIndex = memory.Get(DeckIndexKey, -1);
			enableAutoPlayMusicByMaster = LiveDeckSelectDM.EnableAutoPlayByMaster(liveIdentifer);
			enableAutoPlayMusicByClear = LiveDeckSelectDM.EnableAutoPlayByClear(liveIdentifer);
			enableBoostPlayMusic = LiveDeckSelectDM.EnableLivePointBoost(liveIdentifer);
			// With boosting off, the index is forced to 0. Otherwise it uses the saved index, or
			// the default magnification minus one. For example, a magnification of 1 gives index
			// 0, which is no boost.
			selectlivePointIndex = (enableBoostPlayMusic ? memory.Get(LivePointIndexKey, LiveDeckSelectDM.GetLivePointMagnification() - 1) : 0);
			// Auto mode can be on only when both the master and clear checks allow it. Because &&
			// short-circuits, the saved or default value is not read otherwise.
			autoModeValue = (enableAutoPlayMusicByMaster && enableAutoPlayMusicByClear && memory.Get(IsAutoModeKey, LiveDeckSelectDM.IsAutoMode()));
		}

		public override void OnLoad()
		{
			// The entry point may be another kind, for example the live event one. Only this
			// EntryPoint type gets the loaded flag.
			EntryPoint entryPoint = entryPointBase as EntryPoint;
			if (entryPoint != null)
			{
				entryPoint.HasLoadedAnySubScene = true;
			}
			Setup();
			entryPointBase.OpenTutorialDialogs(SubSceneInfo.LiveDeckSelect, GuideScene.None).RunTask();
		}

		public override void OnUnload()
		{
			deckComponent.UnloadDeck();
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			detailButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickDeckDetailButton);
			liveSettingsButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickSettingButton);
			// Each toggle change saves the current choices before offering the auto play tutorial.
			autoModeToggle.IsOn.Bind(delegate
			{
				UpdateSubSceneParam();
				TutorialManager.StackorOpenSceneTutorialDialog(Info.SubSceneName, GuideScene.LiveDeckSelectAutoPlay);
			});
			consumeLivePointButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickConsumeLivePointButton);
			boostLpScheduler = global::Jackpot.Scheduler.Schedule(1f, delegate
			{
				consumeLivePointBoostText.Text = LiveDeckSelectDM.GetLivePointBoostString(liveIdentifer, selectlivePointIndex);
			});
		}

		protected override void OnFinish()
		{
			// Only schedulers that are still working are finished.
			if (boostLpScheduler != null && boostLpScheduler.State == global::Jackpot.SchedulerState.Working)
			{
				boostLpScheduler.Finish();
			}
			if (deckVoiceScheduler != null && deckVoiceScheduler.State == global::Jackpot.SchedulerState.Working)
			{
				deckVoiceScheduler.Finish();
			}
		}

		private void Setup()
		{
			title.SetTitle(LiveDeckSelectDM.GetDeckSelectTitle(), LiveDeckSelectDM.GetDeckSelectDetail());
			livePointList = LiveDeckSelectDM.GetSelectLivePointList(liveIdentifer);
			startButton.Setup((System.Action)OnClickStartButton, liveIdentifer.Live);
			SetupConsumeLivePointLabel();
			liveInfo.Setup(liveIdentifer.Live.LiveId, liveIdentifer.Difficulty);
			// The auto mode area is optional in the prefab. When present, it is shown only if the
			// master allows auto play.
			if (autoModeArea != null)
			{
				autoModeArea.SetActive(enableAutoPlayMusicByMaster);
			}
			if (enableAutoPlayMusicByMaster)
			{
				// When auto play is allowed but the live is not cleared, the toggle stays visible
				// but cannot be clicked.
				SimpleButton component = autoModeToggle.GetComponent<SimpleButton>();
				if (component != null)
				{
					component.Clickable = enableAutoPlayMusicByClear;
				}
				autoModeToggle.IsOn.Value = autoModeValue;
			}
			decks = DeckCardDM.GetDecks();
			// Computed before the recommended deck is inserted, which is why the jump below adds
			// 1.
			int mainDeckIndex = LiveDeckSelectDM.GetMainDeckIndex(decks);
			DeckMode deckMode = LiveDeckSelectDM.GetDeckMode();
			currentDeckMode = DeckMode.None;
			// Inserting at 0 shifts every user deck up by one position.
			decks.Insert(0, LiveDeckSelectDM.GetRecommendDeck(liveIdentifer));
			// Built after the insertion, so details[0] describes the recommended deck.
			details = decks.Select((Deck d) => LiveDeckSelectDM.GetDeckSelectDetail(d, liveIdentifer, liveSupporter)).ToList();
			deckComponent.LoadDeck(decks, OnClickCard, OnLongPressCard, OnChangeDeck);
			// During the tutorial, scrolling is locked to the current deck.
			if (TutorialMainPlayDM.IsTutorial())
			{
				deckComponent.DisableScroll = true;
			}
			// A saved index is already in the shifted numbering and wins over the deck mode. For
			// example, a saved 3 is user deck 2. In EditMode with no saved index, main deck 0
			// moves to position 1. Any other mode leaves the component at its own starting deck.
			if (initialDeckIndex != -1)
			{
				deckComponent.MoveToDeck(initialDeckIndex);
			}
			else if (deckMode == DeckMode.EditMode)
			{
				deckComponent.MoveToDeck(mainDeckIndex + 1);
			}
		}

		private void OnChangeDeck(int index)
		{
			currentDeckIndex = index;
			currentDeckMode = ((index != 0) ? DeckMode.EditMode : DeckMode.RecommendMode);
			currentDeck = decks[index];
			// All name labels get the deck's name. The user and recommended labels are then
			// toggled by mode.
			LocalizedText[] array = deckNameList;
			foreach (LocalizedText localizedText in array)
			{
				localizedText.text = decks[index].Name;
			}
			((Component)deckNameList[0]).gameObject.SetActive(currentDeckMode == DeckMode.EditMode);
			((Component)deckNameList[1]).gameObject.SetActive(currentDeckMode != DeckMode.EditMode);
			userCenterCard.Setup(currentDeck.LeaderSkillDetail);
			supporterCenterCard.Setup(liveSupporter);
			// The guest title is used when there is no supporter or the supporter is not a friend.
			if (liveSupporter == null || !liveSupporter.IsFriend)
			{
				((Component)supporterCenterCard).GetComponentInChildren<LocalizedText>().text = LiveDeckSelectDM.GetGuestSupporterCenterSkillTitle();
			}
			else
			{
				((Component)supporterCenterCard).GetComponentInChildren<LocalizedText>().text = LiveDeckSelectDM.GetFriendSupporterCenterSkillTitle();
			}
			// The ability indicator is optional.
			if (abilityIndicator != null)
			{
				abilityIndicator.Setup(details[index]);
			}
			// A deck that LiveDeckSelectDM judges empty cannot start a live.
			startButton.Clickable = !LiveDeckSelectDM.IsEmptyDeck(currentDeck);
			LiveDeckSelectDM.UpdateDeckMode(currentDeckMode);
			// Cancels the pending voice so that fast swipes debounce. For example, three swipes
			// within 750 ms play only the last deck's voice.
			if (deckVoiceScheduler != null)
			{
				deckVoiceScheduler.Finish();
			}
			deckVoiceScheduler = global::Jackpot.Scheduler.DelayMilliSeconds(DeckVoicePlayDelayTime, PlayDeckVoice);
		}

		private void OnClickCard(DeckGroup deck, DeckCard card)
		{
			// A deck with no UserDeckId cannot be edited, so a message dialog appears instead of
			// card selection.
			if (!deck.Deck.UserDeckId.HasValue)
			{
				MessageDialog.Open(LiveDeckSelectDM.ChangeCardDuringAutoDisabledTitle, LiveDeckSelectDM.ChangeCardDuringAutoDisabledText);
				return;
			}
			// BGM auto stop is disabled on whichever of the two entry point types is bound before
			// this screen is left.
			if (entryPointBase is EntryPoint)
			{
				((EntryPoint)entryPointBase).DisableBgmAutoStop();
			}
			else if (entryPointBase is global::Penguin.View.LiveEvent.EntryPoint)
			{
				((global::Penguin.View.LiveEvent.EntryPoint)entryPointBase).DisableBgmAutoStop();
			}
			// Saved before the scene change so that returning restores the deck, the live points
			// and auto mode.
			UpdateSubSceneParam();
			Jackpot.Memory memory = new Jackpot.Memory();
			memory.Set(DeckCardSelect.DeckCardKey, card);
			Transition.LoadScene(SubSceneInfo.DeckCardSelect, memory);
		}

		private void OnLongPressCard(DeckGroup deck, DeckCard card)
		{
			// Cards without a thumbnail do nothing on a long press.
			if (card.CardThumbnail != null)
			{
				UpdateSubSceneParam();
				FullScreenDialog.Open(AssetPath.CardDetailDialogItemPath, CardDetailDialogItem.CreateUserCardDetailParameter(card.CardThumbnail.UserCardId), delegate(Jackpot.IMemory param)
				{
					OnCloseCardDetailDialog(card.CardThumbnail, param);
				});
			}
		}

		private void OnCloseCardDetailDialog(CardThumbnail card, Jackpot.IMemory parameter)
		{
			// A null parameter means the dialog closed with no event, so nothing changes.
			if (parameter != null)
			{
				switch (CardDetailDialogItem.GetDialogEventTypeFromParameter(parameter))
				{
				case CardDetailDialogItem.DialogEventType.UnlockContent:
				{
					Jackpot.Memory memory = new Jackpot.Memory();
					memory.Set(ContentBoardDialogItem.CardIdParamKey, card.CardId);
					Penguin.View.Common.Dialog.FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, memory);
					break;
				}
				case CardDetailDialogItem.DialogEventType.CardInfoUpdate:
					// Reloads the decks and re-inserts the recommended deck at 0 to keep the same
					// indexing as Setup.
					decks = DeckCardDM.GetDecks();
					decks.Insert(0, LiveDeckSelectDM.GetRecommendDeck(liveIdentifer));
					deckComponent.UpdateDecks(decks);
					break;
				}
			}
		}

		private void OnClickDeckDetailButton()
		{
			// The detail is recomputed for currentDeck each time the dialog opens.
			Jackpot.IMemory param = LiveDeckSelectDetailDialogItem.CreateParam(LiveDeckSelectDM.GetDeckSelectDetail(currentDeck, liveIdentifer, liveSupporter), liveIdentifer.Live.LiveId);
			CommonDialog.Open(AssetPath.LiveDeckSelectDetailDialogItemPath, param);
		}

		private bool CheckLivePoint()
		{
			// Checks the cost of the selected entry. When points are short, it offers the live
			// point shop and returns false whatever the player answers.
			if (!LiveDeckSelectDM.IsLivePointEnough(livePointList[selectlivePointIndex]))
			{
				string confirmTitle = LiveDeckSelectDM.GetConfirmTitle();
				string lPShortageMessage = LiveDeckSelectDM.GetLPShortageMessage();
				CommonDialogItemBase.CustomDialogParameter parameter = new CommonDialogItemBase.CustomDialogParameter
				{
					YesButtonText = LiveDeckSelectDM.GetLPShortageYesButtonText(),
					NoButtonText = LiveDeckSelectDM.GetLPShortageNoButtonText()
				};
				MessageDialog.Open(confirmTitle, lPShortageMessage, parameter, CommonDialog.YesNoDialogAttribute, delegate(CommonDialog.ButtonType t, Jackpot.IMemory p)
				{
					if (t == CommonDialog.ButtonType.Yes)
					{
						ShopDialog.Open(ProductCategory.LivePoint);
					}
				});
				return false;
			}
			return true;
		}

		private void OnClickStartButton()
		{
			if (CheckLivePoint())
			{
				// The guarded loading stays until the success fade finishes or a failure callback
				// hides it.
				Loading.Show(Loading.LoadingType.Guarded);
				// Three callbacks follow. The first handles success. The second handles an error
				// and returns to LivePrepare. The third handles an expired event and returns to
				// LiveEvent.
				LiveDeckSelectDM.LiveStart(liveIdentifer, liveSupporter, currentDeckMode, currentDeck, livePointList[selectlivePointIndex], autoModeToggle.IsOn.Value, delegate
				{
					// Plays the start voice. When it ends, both the deck change cue and the start
					// voice cue are unloaded.
					SingletonMonoBehaviour<Sound>.Instance.Play(LiveDeckSelectDM.GetLiveStartVoice(currentDeck), delegate(SoundCueInfo cueInfo)
					{
						SingletonMonoBehaviour<Sound>.Instance.Unload(deckChangeCue);
						SingletonMonoBehaviour<Sound>.Instance.Unload(cueInfo);
					});
					SingletonMonoBehaviour<Sound>.Instance.UnloadUnusedCueSheet();
					SingletonMonoBehaviour<Sound>.Instance.BgmCueSheetAutoUnloadEnabled = false;
					// Difficulty cues are loaded here, before the performance scene is loaded.
					SingletonMonoBehaviour<Sound>.Instance.Load(LiveLogicDM.LiveDifficultyCueInfoList);
					// The performance scene loads only after the fade, and the guarded loading is
					// hidden after that.
					transitionEffect.FadeOut(delegate
					{
						Transition.LoadScene(SceneInfo.LivePerformance);
						Loading.Hide(Loading.LoadingType.Guarded);
					});
					SingletonMonoBehaviour<Sound>.Instance.Play(LiveDeckSelectDM.CueInfoBeforeLiveSE);
				}, delegate(string message)
				{
					Loading.Hide(Loading.LoadingType.Guarded);
					MessageDialog.Open(LiveDeckSelectDM.GetConfirmTitle(), message, delegate(CommonDialog.ButtonType buttonType, Jackpot.IMemory param)
					{
						Transition.LoadSceneRemoveStack(SceneInfo.LivePrepare);
					});
				}, delegate(string message)
				{
					Loading.Hide(Loading.LoadingType.Guarded);
					MessageDialog.Open(LiveEventDM.GetLiveEventExpiredTitle(), message, delegate(CommonDialog.ButtonType buttonType, Jackpot.IMemory param)
					{
						Transition.LoadSceneRemoveStack(SceneInfo.LiveEvent);
					});
				});
			}
		}

		private void OnClickConsumeLivePointButton()
		{
			// Cycles through the costs and wraps. For example, with 3 entries, index 2 becomes 3 %
			// 3 = 0, which is no boost again.
			selectlivePointIndex++;
			selectlivePointIndex %= livePointList.Count;
			UpdateSubSceneParam();
			SetupConsumeLivePointLabel();
			TutorialManager.StackorOpenSceneTutorialDialog(Info.SubSceneName, GuideScene.LiveDeckSelectConsumeLivePoint);
		}

		private void OnClickSettingButton()
		{
			Jackpot.IMemory parameter = LiveSettingsDialogItem.CreateParameter(delegate
			{
				BGMRestarter.Pause(true);
			}, delegate
			{
				BGMRestarter.Pause(false);
			});
			Penguin.View.Common.Dialog.CommonDialog.Open(AssetPath.LiveSettingsDialogItemPath, parameter);
		}

		private void SetupConsumeLivePointLabel()
		{
			((Component)consumeLivePointButton).gameObject.SetActive(enableBoostPlayMusic);
			((Component)consumeLivePointButton).GetComponent<SimpleToggle>().IsOn.Value = !(selectlivePointIndex == 0);
			LocalizedText[] array = consumeLivePointTextList;
			foreach (LocalizedText localizedText in array)
			{
				// Index 0 shows the no-boost string. Otherwise it shows the selected cost divided
				// by the base with integer division, plus a suffix. For example, with {10, 20,
				// 30}, index 2 gives 30/10 = 3, and 25/10 would give 2.
				localizedText.text = ((selectlivePointIndex == 0) ? LiveDeckSelectDM.GetLPBoostNoneString() : (LiveDeckSelectDM.GetLPBoostString(livePointList[selectlivePointIndex] / livePointList[0]) + " 倍"));
			}
			consumeLivePointBoostText.Text = LiveDeckSelectDM.GetLivePointBoostString(liveIdentifer, selectlivePointIndex);
		}

		private void PlayDeckVoice()
		{
			// No deck voice plays while any dialog is open.
			if (Base.ExistAnyDialog())
			{
				return;
			}
			if (SingletonMonoBehaviour<Sound>.Instance.IsPlaying(SoundCategory.Vox))
			{
				SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Vox);
			}
			// The previous cue is unloaded before the next one is loaded, so only one deck change
			// cue is held at a time.
			if (deckChangeCue != null)
			{
				SingletonMonoBehaviour<Sound>.Instance.Unload(deckChangeCue);
			}
			deckChangeCue = LiveDeckSelectDM.GetChangeDeckVoice(currentDeck);
			SingletonMonoBehaviour<Sound>.Instance.Play(deckChangeCue);
		}

		private void UpdateSubSceneParam()
		{
			// LiveEventDeckSelect stores into the top sub-scene of LiveEvent. Every other instance
			// stores into LivePrepare.
			SubScene subScene = (!(this is LiveEventDeckSelect)) ? Transition.GetTopSubScene(SceneInfo.LivePrepare) : Transition.GetTopSubScene(SceneInfo.LiveEvent);
			Jackpot.Memory memory = new Jackpot.Memory();
			memory.Set(LiveIdentiferParamKey, liveIdentifer);
			memory.Set(LiveSupporterParamKey, liveSupporter);
			// The saved index counts the recommended deck, matching what Setup passes to
			// MoveToDeck.
			memory.Set(DeckIndexKey, currentDeckIndex);
			memory.Set(LivePointIndexKey, selectlivePointIndex);
			memory.Set(IsAutoModeKey, autoModeToggle.IsOn.Value);
			Jackpot.Memory param = memory;
			subScene.UpdateParam(param);
		}
	}
}
