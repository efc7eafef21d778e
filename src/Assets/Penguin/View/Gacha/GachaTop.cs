/*
 * Runs a gacha top screen with tabs: gacha groups are fetched through GachaTopDM into
 * gachaGroupList, their images and icons are preloaded, and tab i shows gachaGroupList[i].
 * LoadAssets reads gachaGroupList, so LoadDM must complete before it runs. OnLoad builds the tabs
 * and content through SetupAll. Each tab switch then goes through OnTabChanged and SetupContents.
 * currentTabIndex selects the shown group for every handler. A single scheduler refreshes the
 * remaining-time label and is finished before new content is set up. Notifications for coins and
 * gacha tickets arrive through the OnNotified handlers built in Setup.
 */
using Jackpot;
using Jigbox.Components;
using Penguin;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View;
using Penguin.View.Common;
using SelmeVel;
using Penguin.View.Common.Button;
using Penguin.View.Common.Dialog;
using Penguin.View.Shop;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Structure = SelmeVel.Structure;

namespace Penguin.View.Gacha
{
	public class GachaTop : SubSceneBase, IObservable
	{
		/// <summary>
		/// Interval passed to Scheduler.Schedule for refreshing periodLabel while a time-limited
		/// group is shown.
		/// </summary>
		public static readonly float RemainingTimeUpdateInterval = 1.0f;

		[SerializeField]
		protected BackButton backButton = null;

		[SerializeField]
		protected RawImage imageTexture = null;

		[SerializeField]
		protected GachaMoviePlayer moviePlayer = null;

		[SerializeField]
		protected GameObject periodFrame = null;

		[SerializeField]
		protected LocalizedText periodLabel = null;

		/// <summary>
		/// Running remaining-time refresh, or null when none. SetupAll and the tab callback finish
		/// it before SetupContents assigns a new one, so at most one runs at a time.
		/// </summary>
		protected IScheduler scheduler = null;

		// ガチャボタン
		[SerializeField]
		protected GachaDrawButton[] drawButtons = null;

		// ガチャタブ
		[SerializeField]
		protected Jigbox.Components.ToggleGroup tabGroup = null;
		[SerializeField]
		protected GachaTab[] tabs = null;

		// ガチャ回数などの各種通貨情報
		[SerializeField]
		protected GameObject coinStatus = null;
		[SerializeField]
		protected Image freeCoinIcon = null;
		[SerializeField]
		protected LocalizedText freeCoinLabel = null;
		[SerializeField]
		protected Image billingCoinIcon = null;
		[SerializeField]
		protected LocalizedText billingCoinLabel = null;
		[SerializeField]
		protected SimpleButton coinButton = null;
		[SerializeField]
		protected GameObject itemStatus = null;
		[SerializeField]
		protected Image payItemIcon = null;
		[SerializeField]
		protected LocalizedText payItemLabel = null;

		// ドロップ率ボタン
		[SerializeField]
		protected SimpleButton dropRateButton = null;

		// ガチャストーリーボタン
		[SerializeField]
		protected SimpleButton gachaStoryButton = null;

		protected EntryPoint entryPoint = null;
		/// <summary>
		/// Assigned by LoadDM and replaced by UpdateUserGachaTicketInfo after a re-fetch. The
		/// groups are matched to tabs by position.
		/// </summary>
		protected List<GachaGroup> gachaGroupList = null;

		public Dictionary<ObserveType, Action<bool?>> OnNotified { get { return onNotified; } }
		/// <summary>
		/// Stays null until Setup fills it.
		/// </summary>
		protected Dictionary<ObserveType, Action<bool?>> onNotified = null;

		/// <summary>
		/// Index of the displayed group in gachaGroupList and tabs. The tab callback compares it
		/// with tabGroup.ActiveToggleIndex to detect a real change of tab.
		/// </summary>
		protected int currentTabIndex;

		/// <summary>
		/// Returns true when GachaTopDM reports the group expired, after opening an error dialog
		/// whose callback sends the user back to the title. Callers return early on true, so no
		/// content or dialog for an expired group is opened.
		/// </summary>
		public static bool IsGachaExpired(GachaGroup gachaGroup)
		{
			bool isExpired = GachaTopDM.IsGachaExpired(gachaGroup);

			if (isExpired)
			{
				MessageDialog.Open(GachaTopDM.GachaErrorTitle(), GachaTopDM.GetGachaExpiredMessage(),
				(t, p) =>
				{
					Transition.BackToTitle(false);
				});
			}

			return isExpired;
		}
			
		/// <summary>
		/// Keeps the entry point for the draw buttons bound later in SetupContents. It wires the
		/// back button and the drop-rate, story and coin buttons; the coin button opens the shop on
		/// the virtual money category.
		/// </summary>
		public virtual void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;

			backButton.SetClickEvent(e.Back);

			dropRateButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickDropRateButton);

			gachaStoryButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickGachaStoryButton);

			coinButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
			{
				ShopDialog.Open(ProductCategory.VirtualMoney);
			});
		}
			
		/// <summary>
		/// Collects one operation per asset. For each group that has a tab definition, it adds the
		/// on and off tab sprites and the main texture when a path exists; every group also adds
		/// its pay icon. The background load is added last and stores the texture in
		/// BackgroundImage. Example: 3 groups, each with a tab and a main image, give 3×4+1 = 13
		/// operations, combined into one MixedAsyncOperation.
		/// </summary>
		override public IAsyncOperation LoadAssets()
		{
			var preloadOperationList = new List<IAsyncOperation>();

			for (var i = 0; i < gachaGroupList.Count; i++)
			{
				var gachaGroup = gachaGroupList[i];

				var gachaTab = GachaTopDM.GetGachaTab(gachaGroup);
				if (gachaTab != null)
				{
					preloadOperationList.Add(AssetLoader.Preload<Sprite>(gachaTab.TabOnImageAssetPath));
					preloadOperationList.Add(AssetLoader.Preload<Sprite>(gachaTab.TabOffImageAssetPath));

					if (!string.IsNullOrEmpty(gachaGroup.MainImageAssetPath))
					{
						preloadOperationList.Add(AssetLoader.Preload<Texture2D>(gachaGroup.MainImageAssetPath));
					}
				}

				preloadOperationList.Add(AssetLoader.Preload<Sprite>(gachaGroup.GachaPay.IconAssetPath));
			}

			preloadOperationList.Add(AssetLoader.LoadAsync<Texture2D>(GachaTopDM.GetBackgroundImagePath(), (texture) =>
				{
					BackgroundImage = texture;
				}));

			return new MixedAsyncOperation(preloadOperationList.ToArray());
		}

		override public void Setup(object param)
		{
			onNotified = new Dictionary<ObserveType, Action<bool?>>();
			onNotified.Add(ObserveType.SnsCoin, UpdateUserPayAmountInfo);
			onNotified.Add(ObserveType.GachaTicket, UpdateUserGachaTicketInfo);
		}

		/// <summary>
		/// complete is called only from the fetch's success callback, after gachaGroupList is set.
		/// The other callback passed to the fetch is SystemMessageDialog.NeedUpdateAssetError.
		/// </summary>
		override public ICompleter LoadDM()
		{
			return new Completer(complete =>
			{
				GachaTopDM.FetchGachaList(() =>
				{
					gachaGroupList = GachaTopDM.GetGachaList();
					complete();
				}, new Action(SystemMessageDialog.NeedUpdateAssetError));
			});
		}

		/// <summary>
		/// Registration comes after SetupAll, so notification handlers see a selected group and
		/// built content.
		/// </summary>
		override public void OnLoad()
		{
			SetupAll();

			SingletonMonoBehaviour<ViewObserver>.Instance.Register(this);

			var newGachaStory = GachaTopDM.GetNewGachaStory();
			if (newGachaStory != null)
			{
				// 新しいストーリーが存在するとき、ガチャストーリーの情報を開く
				var parameter = GachaStoryDialogItem.CreateDialogParameter(newGachaStory);
				CommonDialog.Open(AssetPath.GachaStoryDialogItemPath, parameter);
			}
		}

		override public void OnUnload()
		{
			// Mirrors the registration in OnLoad.
			SingletonMonoBehaviour<ViewObserver>.Instance.UnRegister(this);

			if (scheduler != null)
			{
				// ガチャ終了時間表示用のスケジューラーを止める
				scheduler.Finish();
				scheduler = null;
			}
		}

		override public ICompleter SaveDM()
		{
			return new Completer(complete =>
			{
				// When the movie is playing, completion waits until it has stopped; otherwise it
				// completes at once.
				if (moviePlayer.gameObject.activeInHierarchy)
				{
					// シーン遷移時に音を再生していないようにする
					moviePlayer.Stop(complete);
				}
				else
				{
					complete.NullSafeInvoke();
				}
			});
		}

		/// <summary>
		/// Rebuilds the whole screen from gachaGroupList and is also rerun after a ticket re-fetch.
		/// It stops the old scheduler, picks and clamps the starting tab, and shows the loading
		/// guard. SetupContents or the expired path in OnTabChanged hides that guard.
		/// </summary>
		void SetupAll()
		{
			if (scheduler != null)
			{
				scheduler.Finish();
				scheduler = null;
			}

			currentTabIndex = GetDefaultTabIndexFromParameter();

			// GachaException対策（タブ数を超えないようにする）
			int gachaCount = Mathf.Min(gachaGroupList.Count, tabs.Length);
			// GachaException対策(DefaultTabに指定されたガチャが無い場合)
			if (currentTabIndex >= gachaCount)
			{
				currentTabIndex = 0;
			}

			Loading.Show(Loading.LoadingType.GuardedText);

			tabGroup.SetActive(currentTabIndex);
			OnTabChanged();

			// Every tab is paired with the group at its index, or with null past gachaCount. With
			// 4 tabs and 2 groups, tabs 2 and 3 are hidden.
			var tabsWithGroup = tabs.Select((v, i) => new { Tab = v, GachaGroup = i < gachaCount ? gachaGroupList[i] : null});

			foreach (var tabWithGroup in tabsWithGroup)
			{
				tabWithGroup.Tab.gameObject.SetActive(tabWithGroup.GachaGroup != null);
					
				if (tabWithGroup.GachaGroup != null)
				{
					tabWithGroup.Tab.Setup(GachaTopDM.GetGachaTab(tabWithGroup.GachaGroup), () =>
					{
						// 同じタブを押したときはガチャ情報をリロードしない

						if (currentTabIndex == tabGroup.ActiveToggleIndex)
						{
							return;
						}

						if (scheduler != null)
						{
							scheduler.Finish();
							scheduler = null;
						}

						currentTabIndex = tabGroup.ActiveToggleIndex;
						Loading.Show(Loading.LoadingType.GuardedText);

						// While the movie plays, content is reloaded only after it has stopped, so
						// playback is not still running when the new group is prepared.
						if (moviePlayer.gameObject.activeInHierarchy)
						{
							moviePlayer.Stop(OnTabChanged);
						}
						else
						{
							OnTabChanged();
						}
					});
				}
			}
		}

		/// <summary>
		/// 開いた時に最初に表示するガチャのインデックス取得
		/// </summary>
		/// <returns>初期表示のガチャインデックス</returns>
		int GetDefaultTabIndexFromParameter()
		{
			var defaultIndex = tabGroup.ActiveToggleIndex;

			// The scene parameter holds a group Id, not a tab index, either as an int or as a
			// numeric string. Example: "7" parses to 7, and if the group with Id 7 sits at index
			// 2, the method returns 2. Other types and unmatched Ids fall back to the current
			// active toggle.
			object sceneParam = Transition.GetSceneParam(SceneInfo.Gacha);

			if (sceneParam == null)
			{
				return defaultIndex;
			}

			int id = -1;

			if (sceneParam is int)
			{
				id = (int)sceneParam;
			}
			else if (sceneParam is string)
			{
				// TryParse writes 0 on failure, so id is reset to -1 to keep a bad string from
				// matching a group whose Id is 0.
				if (!int.TryParse(sceneParam as string, out id))
				{
					id = -1;
				}
			}

			for (var i = 0; i < gachaGroupList.Count; i++)
			{
				if (gachaGroupList[i].Id == id)
				{
					return i;
				}
			}

			return defaultIndex;
		}

		/// <summary>
		/// Expired groups hide the loading guard and stop here. The movie path is taken only when
		/// there is no main image and at least one movie asset; Prepare calls SetupContents when
		/// ready, while the image path calls it directly.
		/// </summary>
		void OnTabChanged()
		{
			var gachaGroup = gachaGroupList[currentTabIndex];

			if (IsGachaExpired(gachaGroup) == true)
			{
				Loading.Hide(Loading.LoadingType.GuardedText);
				return;
			}

			if (string.IsNullOrEmpty(gachaGroup.MainImageAssetPath) && 
				gachaGroup.MovieAssets != null && gachaGroup.MovieAssets.Count > 0)
			{
				//動画
				moviePlayer.Prepare(gachaGroup.MovieAssets, SetupContents);
			}
			else
			{
				//静止画
				SetupContents();
			}
		}

		/// <summary>
		/// A main image takes precedence over a movie. With neither, both views are hidden and an
		/// error is logged. The label text is set even when the period frame is hidden. The loading
		/// guard is hidden only at the end.
		/// </summary>
		protected virtual void SetupContents()
		{
			var gachaGroup = gachaGroupList[currentTabIndex];

			if (!string.IsNullOrEmpty(gachaGroup.MainImageAssetPath))
			{
				imageTexture.gameObject.SetActive(true);
				moviePlayer.gameObject.SetActive(false);
				AssetLoader.LoadAsync<Texture2D>(gachaGroup.MainImageAssetPath, (texture) =>
				{
					imageTexture.texture = texture;
				});
			}
			else if (gachaGroup.MovieAssets != null && gachaGroup.MovieAssets.Count > 0)
			{
				imageTexture.gameObject.SetActive(false);
				moviePlayer.gameObject.SetActive(true);
				moviePlayer.Play();
			}
			else
			{
				imageTexture.gameObject.SetActive(false);
				moviePlayer.gameObject.SetActive(false);
				PeLogger.Error("No texture or movie to set");
			}

			//期間
			periodFrame.SetActive(gachaGroup.IsTimeLimited);
			periodLabel.text = GachaTopDM.FormatRemainingTimeText(gachaGroup);

			if (gachaGroup.IsTimeLimited)
			{
				scheduler = Scheduler.Schedule(RemainingTimeUpdateInterval, RefreshTimeText);
			}

			UpdateUserPayAmountInfo();

			// ガチャ内容
			var drawGacha = drawButtons.Select((v, i) => new { DrawButton = v, Gacha = i < gachaGroup.GachaList.Count ? gachaGroup.GachaList[i] : null });
			foreach (var d in drawGacha)
			{
				d.DrawButton.gameObject.SetActive(d.Gacha != null);
				if (d.Gacha != null)
				{
					d.DrawButton.BindEntryPoint(entryPoint);
					d.DrawButton.Setup(gachaGroup, d.Gacha, GachaTopDM.GetGachaDraw(gachaGroup, d.Gacha));
				}
			}

			gachaStoryButton.gameObject.SetActive(GachaTopDM.GetGachaStory(gachaGroup) != null);

			Loading.Hide(Loading.LoadingType.GuardedText);
		}

		/// <summary>
		/// Opens the drop-rate dialog with the drop data of the current group, unless that group
		/// has expired.
		/// </summary>
		void OnClickDropRateButton()
		{
			var gachaGroup = gachaGroupList[currentTabIndex];

			if (IsGachaExpired(gachaGroup))
			{
				return;
			}

			var parameter = new Memory();
			parameter.Set(GachaDropRateDialogItem.GachaDropParamKey, GachaTopDM.GetGachaDrop(gachaGroup));
			CommonDialog.Open(AssetPath.GachaDropRateDialogItemPath, parameter);
		}

		/// <summary>
		/// Opens the story dialog for the current group unless it has expired. The button is shown
		/// only when GetGachaStory returned a story in SetupContents.
		/// </summary>
		void OnClickGachaStoryButton()
		{
			var gachaGroup = gachaGroupList[currentTabIndex];

			if (IsGachaExpired(gachaGroup))
			{
				return;
			}

			var gachaStory = GachaTopDM.GetGachaStory(gachaGroup);

			var parameter = GachaStoryDialogItem.CreateDialogParameter(gachaStory);
			CommonDialog.Open(AssetPath.GachaStoryDialogItemPath, parameter);
		}

		/// <summary>
		/// The SnsCoin and BillingSnsCoin pay types show the coin panel with free and billing
		/// amounts, using one icon for both. Other types show the item panel with FreeAmount only.
		/// increased is not used here; SetupContents calls this with no argument.
		/// </summary>
		virtual protected void UpdateUserPayAmountInfo(bool? increased = null)
		{
			var gachaGroup = gachaGroupList[currentTabIndex];

			if (gachaGroup.GachaPay.PayType == PayType.SnsCoin || gachaGroup.GachaPay.PayType == PayType.BillingSnsCoin)
			{
				coinStatus.SetActive(true);
				itemStatus.SetActive(false);

				// SNSコイン情報
				AssetLoader.LoadAsync<Sprite>(gachaGroup.GachaPay.IconAssetPath, (asset) =>
				{
					freeCoinIcon.sprite = asset;
					billingCoinIcon.sprite = asset;
				});
					
				freeCoinLabel.text = GachaTopDM.GetGachaPayAmount(gachaGroup.GachaPay).FreeAmount.ToString();
				billingCoinLabel.text = GachaTopDM.GetGachaPayAmount(gachaGroup.GachaPay).BillingAmount.ToString();
			}
			else
			{
				coinStatus.SetActive(false);
				itemStatus.SetActive(true);

				// アイテム
				AssetLoader.LoadAsync<Sprite>(gachaGroup.GachaPay.IconAssetPath, (asset) =>
				{
					payItemIcon.sprite = asset;
				});
				payItemLabel.text = GachaTopDM.GetGachaPayAmount(gachaGroup.GachaPay).FreeAmount.ToString();
			}
		}

		void UpdateUserGachaTicketInfo(bool? increased)
		{
			// Null and false both return here.
			if (!increased.HasValue || !increased.Value)
			{
				// ガチャチケットアイテムが増えた時だけ更新する
				return;
			}

			var gachaGroup = gachaGroupList[currentTabIndex];

			// ガチャ回数を更新した後に初期表示するガチャのインデックスをセット
			Transition.SetSceneParam(SceneInfo.Gacha, gachaGroup.Id);

			GachaTopDM.FetchGachaList(() =>
			{
				gachaGroupList = GachaTopDM.GetGachaList();

				if (moviePlayer.gameObject.activeInHierarchy)
				{
					moviePlayer.Stop
					(
						// ムービーの停止後にSetupAll関数が走ると動画とガチャチケットの枚数を反映した画像とで
						// タイミングが一致しないため処理順を整理 
						SetupAll
					);
				}
				else
				{
					SetupAll();
				}
			}, new Action(SystemMessageDialog.NeedUpdateAssetError));
		}
		
		/// <summary>
		/// Scheduler tick that re-reads the remaining time for the group shown at that moment.
		/// </summary>
		void RefreshTimeText()
		{
			var gachaGroup = gachaGroupList[currentTabIndex];
			periodLabel.text = GachaTopDM.FormatRemainingTimeText(gachaGroup);
		}
	}
}
