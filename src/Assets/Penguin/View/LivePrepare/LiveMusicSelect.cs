/*
 * Runs the rhythm-game music selection sub-scene. LoadDM fetches the live list, and the first
 * OnLoad restores the saved live, category and difficulty. The virtual list view's callbacks
 * (UpdateCell, UpdateFocusCell, UpdateSelectedCell) then drive the info panel, difficulty tabs and
 * preview music. A category or difficulty change rebuilds everything through SetupContents.
 * musicList and currentLiveIndex are shared state, and the button handlers read
 * musicList[currentLiveIndex], so SetupMusicList has to fill the list first. SaveDM stores the
 * current selection so that a later visit can restore it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Penguin;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.LiveSelectDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Shop;
using Penguin.View.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Jigbox;
using Jigbox.Components;
using Jackpot;

namespace Penguin.View.LivePrepare
{
    using UserLive = DM.LiveSelectDM.UserLive;
    using LiveDifficultyInfo = DM.LiveSelectDM.LiveDifficultyInfo;
    /// <summary>
    /// リズムゲーム楽曲選択画面
    /// </summary>
    public class LiveMusicSelect : SubSceneBase
    {
        [SerializeField] DifficultyToggle difficultyToggle;
        [SerializeField] MusicListViewVertical listView;
        [SerializeField] GameObject noMusicObject;
        [SerializeField] LiveMusicInfo liveMusicInfo;
        [SerializeField] Jigbox.Components.ToggleGroup categoryToggle;
        [SerializeField] SimpleButton rankingButton;
        [SerializeField] SimpleButton infoButton;
        [SerializeField] SimpleButton achievementButton;
        [SerializeField] SimpleButton rewardButton;
        [SerializeField] SimpleButton eventBannerButton;
        [SerializeField] UserStatus userStatus;
        [SerializeField] Image eventBannerButtonImage;
        [SerializeField] GameObject cellPrefab;
        [SerializeField] GameObject selectedCellPrefab;

        EntryPoint entryPoint;
        LiveCategory currentCategory = LiveCategory.Permanent;

        /// <summary>
        /// Real position in musicList, not the list view's virtual index. UpdateFocusCell reduces
        /// that virtual index with a modulo before storing it here.
        /// </summary>
        int currentLiveIndex;
        /// <summary>
        /// -1 means no live has been chosen yet. UpdateSelectedCell compares against it to detect a
        /// real change, and SetupMusicList uses it to find the position to restore.
        /// </summary>
        int liveId = -1;
        List<UserLive> musicList;
        /// <summary>
        /// Makes Initialize run only on the first OnLoad, so the toggle handlers are attached once
        /// even if the sub-scene loads again.
        /// </summary>
        bool initialized;

        /// <summary>
        /// 遷移後に保存して一覧に戻った時
        /// </summary>
        public static readonly string ResultLiveIdKey = "PrevSelectLiveIdKey";
        public static readonly string ResultLiveDifficultyKey = "PrevSelectLiveDifficultyKey";

        /// <summary>
        /// Chosen by category for listView.SelectedCellSize in Initialize and OnChangeCategory, so
        /// campaign lives get a taller selected cell.
        /// </summary>
        public static readonly float PermanentHeight = 72;
        public static readonly float CampaignHeight = 92;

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

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
        }

        public override ICompleter LoadDM()
        {
            return new Completer((complete) =>
            {
                var queue = new Queue<System.Action>();
                //楽曲リストのダウンロード
                queue.Enqueue(() => LiveSelectDM.FetchLiveList(queue.Dequeue(), SystemMessageDialog.NeedUpdateAssetError));
                queue.Enqueue(complete);
                queue.Dequeue().NullSafeInvoke();
            });
        }

        public override ICompleter SaveDM()
        {
            // With an empty list, musicList[currentLiveIndex] would have no element, so nothing is
            // saved and the previously stored identifier stays.
            if (musicList.Count > 0)
            {
                LiveSelectDM.SaveLiveIdentifer(LiveSelectDM.ToLiveIdentifer(musicList[currentLiveIndex], currentCategory, difficultyToggle.Difficulty));
            }

            return base.SaveDM();
        }

        public override void OnLoad()
        {
            // Music is stopped only on the entry point's first sub-scene load. Returning from
            // another sub-scene keeps the current music playing.
            if(!entryPoint.HasLoadedAnySubScene)
            {
                Sound.Instance.Stop(SoundCategory.Music);
            }
            entryPoint.HasLoadedAnySubScene = true;

            if(!initialized)
            {
                Initialize();
            }

            Runner.Run(CheckRunner());
        }

        public override IAsyncOperation LoadAssets()
        {
            var operation = new List<IAsyncOperation>();
            var bannerPath = LiveSelectDM.GetEventBannerPath();

            // The banner button is shown only when a banner path exists. Its sprite is set when
            // the async load finishes, and with no banner the combined operation has nothing to
            // wait on.
            if (!string.IsNullOrEmpty(bannerPath))
            {
                eventBannerButton.gameObject.SetActive(true);
                operation.Add(AssetLoader.LoadAsync<Sprite>(bannerPath, (sprite) =>
                {
                    eventBannerButtonImage.sprite = sprite;
                }));
            }
            else
            {
                eventBannerButton.gameObject.SetActive(false);
            }

            return new MixedAsyncOperation(operation.ToArray());
        }

        protected override void OnAwake()
        {
            rankingButton.AddEvent(InputEventType.OnClick, OnClickRankingButton);
            infoButton.AddEvent(InputEventType.OnClick, OnClickMusicInfoButton);
            achievementButton.AddEvent(InputEventType.OnClick, OnClickAchievementButton);
            rewardButton.AddEvent(InputEventType.OnClick, OnClickRewardButton);
            eventBannerButton.AddEvent(InputEventType.OnClick, OnClickEventButton);

            (listView.CellProvider as InstanceProvider<GameObject>).Prefab = cellPrefab;
            listView.SelectedCellProvider.Prefab = selectedCellPrefab;

            // The callbacks are bound by method name as strings, so renaming UpdateCell,
            // UpdateSelectedCell or UpdateFocusCell must be matched here.
            listView.OnUpdateCellDelegates.Add(this, "UpdateCell", null, 0);
            listView.OnUpdateSelectedCellDelegates.Add(this, "UpdateSelectedCell");
            listView.OnUpdateFocusCellDelegates.Add(this, "UpdateFocusCell", null, 0);
        }

        void Initialize()
        {
            var prevIdentifer = LiveSelectDM.LoadLiveIdentifer();
            // A saved identifier without a Live leaves liveId at -1, so SetupMusicList falls back
            // to the first entry. Category Permanent maps to toggle 0 and anything else to toggle
            // 1.
            liveId = (prevIdentifer.Live != null) ? prevIdentifer.Live.LiveId : -1;
            difficultyToggle.Difficulty = prevIdentifer.Difficulty;
            categoryToggle.SetActive((prevIdentifer.Category == LiveCategory.Permanent) ? 0 : 1);
            currentCategory = prevIdentifer.Category;
            listView.SelectedCellSize = (currentCategory == LiveCategory.Permanent) ? PermanentHeight : CampaignHeight;

            difficultyToggle.OnActiveToggleChanged += OnDifficultyChanged;
            categoryToggle.OnActiveToggleChangedDelegates.Add(this, "OnChangeCategory", 0);
            SetupContents();
            initialized = true;
        }

        void SetupContents()
        {
            // The list goes first because the difficulty tabs and info panel read
            // musicList[currentLiveIndex]. Scrolling is disabled while the tutorial is running.
            SetupMusicList();
            SetupDifficultyTabs();
            SetupLiveMusicInfo();
            liveMusicInfo.OnFocusCell();
            listView.GetComponent<OperationScrollRect>().enabled = !TutorialMainPlayDM.IsTutorial();

            if(currentCategory == LiveCategory.Campaign)
            {
                TutorialManager.StackorOpenSceneTutorialDialog(string.Empty, GuideScene.LiveMusicSelectCampaignFirstVisit);
            }
        }

        void OnChangeCategory(int index)
        {
            // Toggle index 0 is Permanent, and every other index is treated as Campaign.
            currentCategory = (index == 0) ? LiveCategory.Permanent : LiveCategory.Campaign;
            listView.SelectedCellSize = (currentCategory == LiveCategory.Permanent) ? PermanentHeight : CampaignHeight;
            SetupContents();
        }

        void UpdateCell(GameObject go, int index)
        {
            // A looping list produces virtual indices beyond the list size. With 5 lives, index 7
            // maps to entry 2. Tapping the cell scrolls the list to its index.
            go.GetComponent<LiveMusicCell>().Setup(index, musicList[index % musicList.Count], (i) =>
            {
                listView.JumpByIndex(i, true);
            }, difficultyToggle.Difficulty);
        }

        void UpdateSelectedCell()
        {
            // Does something only when the focused live differs from liveId. It calls Selected
            // when an earlier live was already chosen, then starts that live's preview music.
            if (this.liveId != musicList[currentLiveIndex].LiveId) //前回保存したものと異なっていたら
            {
                if (this.liveId != -1)
                {
                    //前の曲が選択済みなら
                    liveMusicInfo.Selected();
                }

                this.liveId = musicList[currentLiveIndex].LiveId;
                //ここで曲を再生する。
                PlayBGM(this.liveId);
                liveMusicInfo.OnFocusCell();
            }
        }

        void UpdateFocusCell(GameObject go, int index)
        {
            var realIndex = index % musicList.Count;
            go.GetComponent<LiveMusicSelectedCell>().Setup(realIndex, musicList[realIndex], listView.SelectedCellSize, (i) =>
            {
                OnClickMusicSelectButton(i);
            }, difficultyToggle.Difficulty);

            // The scroll sound plays only when focus moves to a different live. This check must
            // come before OnCellSelected, which overwrites currentLiveIndex.
            if (currentLiveIndex != realIndex)
            {
                Sound.Instance.Play(LiveSelectDM.GetMusicListScrollCueInfo());
            }

            OnCellSelected(realIndex);
        }

        void OnCellSelected(int index)
        {
            this.currentLiveIndex = index;
            SetupLiveMusicInfo();
            SetupDifficultyTabs();
        }

        // リズムゲーム選択用のIdentiferを作成する
        LiveIdentifer GetCurrentLiveIdentifer()
        {
            var live = musicList[currentLiveIndex];
            return LiveSelectDM.ToLiveIdentifer(live, this.currentCategory, difficultyToggle.Difficulty);
        }

        //楽曲選択
        void OnClickMusicSelectButton(int index)
        {
            var live = musicList[currentLiveIndex];
            if (live.IsUnlock)
            {
                // The difficulty info is taken from the live's Difficulties for the toggle's
                // current difficulty. IsPlayLiveMusic routes to the supporter-select load on
                // success, to a plain message on a limit failure, and to the LP-shortage dialog.
                LiveDifficultyInfo difficulty = live.Difficulties[difficultyToggle.Difficulty];
                LiveSelectDM.IsPlayLiveMusic(
                    info: difficulty, 
                    userLive: live,
                    success: LoadLiveSupporterSelect,
                    limitFailure: (title, message) =>
                    {
                        MessageDialog.Open(title, message);
                    },
                    livePointFailure: OpenLivePointFailureDialog);
            }
            else
            {
                // A locked live shows its unlock condition instead of starting.
                UserLiveUnlockCondition condition = LiveSelectDM.GetUnlockCondition(live);
                MessageDialog.Open(condition.Title, condition.Message);
            }
        }

        void LoadLiveSupporterSelect()
        {
            var liveIdentifier = GetCurrentLiveIdentifer();
            entryPoint.LoadSubScene(SubSceneInfo.LiveSupporterSelect, liveIdentifier);
        }

        void OpenLivePointFailureDialog(string title, string message)
        {
            MessageDialog.Open(title, message, 
                new CommonDialogItemBase.CustomDialogParameter
                {
                    YesButtonText = LiveSelectDM.GetLPShortageYesButtonText(),
                    NoButtonText = LiveSelectDM.GetLPShortageNoButtonText()
                }, CommonDialog.YesNoDialogAttribute, 
                (t, p) => 
                {
                    // Yes opens the shop at the live point category, and any other button just
                    // closes the dialog.
                    if (t == CommonDialog.ButtonType.Yes)
                    {
                        ShopDialog.Open(ProductCategory.LivePoint);
                    }
                });
        }

        //ランキングボタンがタップされたとき
        void OnClickRankingButton()
        {
            var liveIdentifier = GetCurrentLiveIdentifer();
            entryPoint.LoadSubScene(SubSceneInfo.LiveMusicRanking, liveIdentifier);
        }

        void OnClickMusicInfoButton()
        {
            IMemory param = LiveInfoDialogItem.CreateParameter(musicList[currentLiveIndex]);

            CommonDialog.Open(AssetPath.LiveInfoDialogItemPath, param);
        }

        void OnClickAchievementButton()
        {
            IMemory param = LiveAchievementDialogItem.CreateParameter(
                liveId: musicList[currentLiveIndex].LiveId,
                difficulty:difficultyToggle.Difficulty, useBackButton: true);

            FullScreenDialog.Open(AssetPath.LiveAchievementDialogItemPath, param);
        }

        void OnClickRewardButton()
        {
            IMemory param = LiveRewardDialogItem.CreateParameter(musicList[currentLiveIndex], difficultyToggle.Difficulty);
            CommonDialog.Open(AssetPath.LiveRewardDialogItemPath, param);
        }

        void OnClickEventButton()
        {
            Transition.LoadScene(SceneInfo.LiveEvent);
        }

        void SetupMusicList()
        {
            // The list depends on both category and difficulty, so it is fetched again on every
            // SetupContents. When empty, only noMusicObject is shown and currentLiveIndex is left
            // unchanged.
            this.musicList = LiveSelectDM.GetUserLiveList(currentCategory, difficultyToggle.Difficulty).ToList();
            noMusicObject.SetActive(this.musicList.Count == 0);
            liveMusicInfo.gameObject.SetActive(!(this.musicList.Count == 0));
            listView.gameObject.SetActive(!(this.musicList.Count == 0));

            //空っぽなら何もしない
            if (musicList.Count == 0)
            {
                return;
            }

            //遷移先から来た時
            currentLiveIndex = 0;
            // Only the permanent category scrolls in a loop.
            listView.IsLoop = (currentCategory == LiveCategory.Permanent);
            listView.VirtualCellCount = this.musicList.Count;
            listView.RefreshAllCells();
            var index = this.musicList.FindIndex((x) => x.LiveId == this.liveId);
            // FindIndex returns -1 when liveId is absent, and index 0 needs no jump. If the saved
            // live sits at index 3, the list jumps there and currentLiveIndex becomes 3. If it is
            // missing, the first live stays selected.
            if (index > 0)
            {
                listView.JumpByIndex(index);
                this.currentLiveIndex = index;
            }

            PlayBGM(musicList[currentLiveIndex].LiveId);
        }

        void PlayBGM(int liveId)
        {
            var cueInfo = LiveSelectDM.GetLiveMusicCueInfo(liveId);
            // A cue that is already playing is not restarted, so rebuilding the contents for the
            // same live keeps the preview running. BGMRestarter is reset to the new cue.
            if (!Sound.Instance.IsPlaying(cueInfo))
            {
                Sound.Instance.Play(cueInfo);
                BGMRestarter.Reset(cueInfo);
            }
        }

        void SetupDifficultyTabs()
        {
            // musicList is null before the first SetupMusicList and may be empty for a category,
            // so both cases skip the tabs.
            if (this.musicList == null || this.musicList.Count == 0)
            {
                return;
            }

            this.difficultyToggle.Setup(this.musicList[currentLiveIndex].Difficulties);
        }

        void SetupLiveMusicInfo()
        {
            // Same guard as the tabs: the panel is left as it was when there is no live to show.
            if (this.musicList == null || this.musicList.Count == 0)
            {
                return;
            }

            UserLive liveInfo = this.musicList[currentLiveIndex];
            this.liveMusicInfo.Apply(liveInfo, difficultyToggle.Difficulty);
        }

        void OnDifficultyChanged(int index)
        {
            SetupContents();
        }

        IEnumerator<ICompleter> CheckRunner()
        {
            // The info trigger is pushed only after the tutorial dialogs for this sub-scene
            // finish.
            yield return entryPoint.OpenTutorialDialogs(SubSceneInfo.LiveMusicSelect);
            InfoTriggerDM.PushInfoTrigger(SubSceneInfo.LiveMusicSelect.SceneName, SubSceneInfo.LiveMusicSelect.SubSceneName);
        }
    }
}
