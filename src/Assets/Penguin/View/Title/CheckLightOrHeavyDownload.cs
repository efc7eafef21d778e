/*
 * Drives the choice between a light download (the prologue's key plus "main") and a full download
 * (every pack key), then runs it through one lazily created shared instance. The choice and a
 * finished flag are kept in local storage under DownloadChoiceKey and DownloadFinished.
 * CheckTutorial and CheckTitleDownload read these two keys to decide whether to ask for a choice,
 * offer to continue the stored one, or skip. Non-setting downloads first pass a capacity check
 * that sums per-package sizes and compares the total with free storage, then hand the package
 * download to the entry point's title download. entryPoint must be set before a capacity check or
 * download, and GoToTutorial clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using SelmeVelDM = Penguin.DM.SelmeVelDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Tutorial;
using UnityEngine;

namespace Penguin.View.Title
{
	public class CheckLightOrHeavyDownload
	{
		public EntryPointBase entryPoint { get; set; }

		public int finishCount { get; set; }

		public int totalCount { get; set; }

		/// <summary>
		/// Later reads return the same object, so finishCount, totalCount and entryPoint are shared
		/// by every caller.
		/// </summary>
		public static CheckLightOrHeavyDownload Instance {
			get
			{
				if (CheckLightOrHeavyDownload.instance != null)
				{
					return CheckLightOrHeavyDownload.instance;
				}
				if (CheckLightOrHeavyDownload.instance == null)
				{
					CheckLightOrHeavyDownload.instance = new CheckLightOrHeavyDownload();
				}
				return CheckLightOrHeavyDownload.instance;
			}
		}

		/// <summary>
		/// Checks if is light heavy.
		/// </summary>
		public void CheckTutorialLightOrHeavyDownload(Action<bool> chocieCallBack)
		{
			// Yes picks the full download and No the normal one; either answer goes to
			// DoubleCheckDownload, which asks again before anything is stored.
			MessageDialog.Open(SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Title"),
							   SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Select_Dialog"),
							   new CommonDialogItemBase.CustomDialogParameter()
			{
				YesButtonText = SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Select_Button_Whole"),
				NoButtonText = SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Select_Button_Normal")
			},
							   CommonDialog.YesNoDialogAttribute,
							   delegate (CommonDialog.ButtonType t, IMemory p)
			{
				var isSelect = t == CommonDialog.ButtonType.Yes ? true : false;
				DoubleCheckDownload(isSelect, chocieCallBack);
			});
		}

		/// <summary>
		/// Yes stores ChoiceHeavy or ChoiceLight and passes isFull on; No reopens the first choice
		/// dialog, so the user loops until confirming one kind.
		/// </summary>
		public void DoubleCheckDownload(bool isFull, Action<bool> chocieCallBack)
		{
			string mySentence = isFull ? SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Hint_Dialog_Whole") : SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Hint_Dialog_Normal");
			MessageDialog.Open(SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Title"), mySentence, CommonDialog.YesNoDialogAttribute,
							   delegate (CommonDialog.ButtonType t, IMemory p)
			{
				var isSelect = t == CommonDialog.ButtonType.Yes ? true : false;
				if (isSelect)
				{
					SelmeVel.LocalStorage.SetString(DownloadChoiceKey, isFull ? ChoiceHeavy : ChoiceLight);
					chocieCallBack.NullSafeInvoke(isFull);
				}
				else
				{
					CheckTutorialLightOrHeavyDownload(chocieCallBack);
				}
			});
		}

		public void CheckContinueDownload(Action<bool> chocieCallBack)
		{
			MessageDialog.Open(SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Title"),
							   SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Dialog"),
							   new CommonDialogItemBase.CustomDialogParameter()
			{
				YesButtonText = SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Button_True"),
				NoButtonText = SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Continue_Button_False")
			},
							   CommonDialog.YesNoDialogAttribute,
							   delegate (CommonDialog.ButtonType t, IMemory p)
			{
				// The callback is invoked directly rather than through NullSafeInvoke, so it must
				// not be null; true means continue with the stored choice.
				chocieCallBack.Invoke(t == CommonDialog.ButtonType.Yes ? true : false);
			});
		}

		/// <summary>
		/// Gets the download key.
		/// </summary>
		/// <returns>The download key.</returns>
		/// <param name="choice">If set to <c>true</c> is heavy.</param>
		public List<string> GetDownloadKey(bool choice)
		{
			// Besides building the list, this records the choice in local storage, overwriting any
			// earlier one.
			List<string> list = new List<string>();
			var downloadChoice = ChoiceLight;
			if (choice)
			{
				foreach (var key in SelmeVel.AssetMasterData.GetAllPackKeys())
				{
					list.Add(key);
				}
				downloadChoice = ChoiceHeavy;
			}
			else
			{
				list.Add(TutorialManagerDM.GetStoryPrologueParam().DownloadKey);
				list.Add("main");
				downloadChoice = ChoiceLight;
			}
			SelmeVel.LocalStorage.SetString(DownloadChoiceKey, downloadChoice);
			return list;
		}

		/// <summary>
		/// Sums the download sizes reported for every key and keeps the last reported storage
		/// capacity, then reports the total once. The last callback is the one that sees
		/// finishCount equal to totalCount (Count - 1) before incrementing. With 3 keys, totalCount
		/// is 2 and the callbacks see 0, 1 and 2, so the third completes. With an empty list,
		/// totalCount is -1 and the callback never runs.
		/// </summary>
		public void CheckDownloadableCapacity(List<string> packageKeys, Action<PackageManager.DownloadCapacityInfo> callback)
		{
			long tmpDownloadCapcity = 0L;
			long storageCapacity = 0L;
			finishCount = 0;
			totalCount = packageKeys.Count - 1;
			// The progress coroutine reads the shared counters and needs entryPoint to be set.
			entryPoint.StartCoroutine(WaitAsyncOperation());
			// The value returned here is invoked once the last package has reported.
			var undo = SelmeVel.MasterData.UpdateAssetDb(false);
			foreach (var packageKey in packageKeys)
			{
				PackageManager.CheckAllCapacity(packageKey, (PackageManager.DownloadCapacityInfo dlInfo) =>
				{
					tmpDownloadCapcity += dlInfo.DownloadCapacity;
					storageCapacity = dlInfo.StorageCapacity;
					if (finishCount == totalCount) // 全てのpackageKeyを確認しましたのでここで完了判定
					{
						undo.NullSafeInvoke();
						tmpDownloadCapcity += 1 + Constant.MarginCapacity; // AssetDBの分確保する
						var capacityInf = new PackageManager.DownloadCapacityInfo(tmpDownloadCapcity, storageCapacity);
						callback.Invoke(capacityInf);
					}
					finishCount++;
				});
			}
		}

		/// <summary>
		/// Determines if is package downloaded.
		/// </summary>
		/// <returns><c>true</c> if is package downloaded; otherwise, <c>false</c>.</returns>
		/// <param name="packageKeys">Package keys.</param>
		public bool IsPackageDownloaded(List<string> packageKeys)
		{
			// True only when the asset DB is the latest and GetPackageVersion returns null for
			// these keys.
			return SelmeVel.MasterData.IsLatestAssetDb && PackageInfo.GetPackageVersion(packageKeys) == null;
		}

		/// <summary>
		/// Sets package downloaded
		/// </summary>
		public void SetFinishDownloaded()
		{
			// Only the presence of the key matters; isDownloaded checks HasKey.
			SelmeVel.LocalStorage.SetString(DownloadFinished, DownloadFinished);
		}

		/// <summary>
		/// Gets the is package downloaded.
		/// </summary>
		/// <value>パッケージはすでに全部DL済みかのを<c>true</c>> otherwise, <c>false</c>.</value>
		public bool isDownloaded
		{
			get { return SelmeVel.LocalStorage.HasKey(DownloadFinished); }
		}

		/// <summary>
		/// Фルダウンロードをスタートとか
		/// </summary>
		/// <param name="complete">Complete.</param>
		public void StartFullDownload(Action complete)
		{
			// Yes stores the heavy choice and starts with fromSetting true, which skips the
			// capacity check and calls complete directly. No does nothing, and complete is never
			// called.
			MessageDialog.Open(SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Hint_Title2"), SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Hint_Dialog2"), CommonDialog.YesNoDialogAttribute,
							   delegate (CommonDialog.ButtonType t, IMemory p)
			{
				if (t == CommonDialog.ButtonType.Yes)
				{
					List<string> isLight = Instance.GetDownloadKey(true);
					StartDownload(isLight, complete, true);
				}
			});
		}

		/// <summary>
		/// チュートリアルのダウンろーどをスタート
		/// </summary>
		/// <param name="complete">Complete.</param>
		public void CheckTutorial(Action complete)
		{
			// A finished tutorial skips every dialog and download.
			if (TutorialManager.Finished)
			{
				complete.NullSafeInvoke();
				return;
			}
			List<string> downloadKeys;
			Action checkTutorialLightOrHeavy = () =>
			{
				Instance.CheckTutorialLightOrHeavyDownload((bool result) =>
				{
					downloadKeys = Instance.GetDownloadKey(result);
					StartDownload(downloadKeys, complete, false);
				});
			};
			// No stored choice means ask. A stored choice without the finished flag means offer to
			// continue it, and declining asks again. Finished means go straight to the next
			// tutorial action.
			if (!SelmeVel.LocalStorage.HasKey(Instance.DownloadChoiceKey))
			{
				checkTutorialLightOrHeavy.Invoke();
			}
			else if (!isDownloaded)
			{
				Instance.CheckContinueDownload((bool result) =>
				{
					if (result)
					{
						// Any stored value other than ChoiceHeavy, including the empty default, is
						// treated as the light download.
						var choice = SelmeVel.LocalStorage.GetString(Instance.DownloadChoiceKey, string.Empty);
						var isHeavyDownload = choice == Instance.ChoiceHeavy ? true : false;
						downloadKeys = Instance.GetDownloadKey(isHeavyDownload);
						StartDownload(downloadKeys, complete, false);
					}
					else
					{
						checkTutorialLightOrHeavy.Invoke();
					}
				});
			}
			else
			{
				TutorialManager.NextTutorialAction(complete);
			}
		}

		/// <summary>
		/// タイトル表示中にバックグラウンドでダウンロードをスタート
		/// </summary>
		/// <param name="complete">Complete.</param>
		public void CheckTitleDownload(Action complete)
		{
			// Without asset bundles there is nothing to download.
			if (!SelmeVel.Config.EnableAssetBundle)
			{
				complete.NullSafeInvoke();
				return;
			}
			List<string> downloadKeys;
			Action checkTutorialLightOrHeavy = () =>
			{
				Instance.CheckTutorialLightOrHeavyDownload((bool result) =>
				{
					downloadKeys = Instance.GetDownloadKey(result);
					StartTitleViewDownload(downloadKeys, complete);
				});
			};
			// Same three cases as CheckTutorial, but downloads go through StartTitleViewDownload
			// and the finished case only calls complete.
			if (!SelmeVel.LocalStorage.HasKey(Instance.DownloadChoiceKey))
			{
				checkTutorialLightOrHeavy.Invoke();
			}
			else if (!isDownloaded)
			{
				Instance.CheckContinueDownload((bool result) =>
				{
					if (result)
					{
						var choice = SelmeVel.LocalStorage.GetString(Instance.DownloadChoiceKey, string.Empty);
						var isHeavyDownload = choice == Instance.ChoiceHeavy ? true : false;
						downloadKeys = Instance.GetDownloadKey(isHeavyDownload);
						StartTitleViewDownload(downloadKeys, complete);
					}
					else
					{
						checkTutorialLightOrHeavy.Invoke();
					}
				});
			}
			else
			{
				complete.NullSafeInvoke();
			}
		}


		/// <summary>
		/// ダウンロードをスタート
		/// </summary>
		/// <param name="complete">Complete.</param>
		public void StartDownload(List<string> pkgKeys, Action complete, bool fromSetting = false)
		{
			// Already-downloaded packages go straight to GoToTutorial, which also sets the
			// finished flag when fromSetting is false.
			if (PackageManager.IsPackageDownloaded(pkgKeys))
			{
				GoToTutorial(complete, fromSetting);
				return;
			}
			// Only the non-setting path checks storage first; the setting path downloads at once.
			if (!fromSetting)
			{
				CheckCapacity(pkgKeys, complete, fromSetting);
			}
			else
			{
				entryPoint.StartTitleDownload(PackageManager.DownloadPackage(pkgKeys, () =>
				{
					GoToTutorial(complete, fromSetting);
				}, (retry) =>
				{
					// SuspendPackageDownload runs only its retry action, which opens the
					// connection-error retry dialog with the download's retry handle.
					SuspendPackageDownload(pkgKeys, OpenCapacityShortageDialog, () =>
					{
						SystemMessageDialog.ConnectionErrorRetry(retry);
					});
				}));
			}
		}

		/// <summary>
		/// タイトルのダウンロード（ゲームスタート２ステップ目ぐらいに開始）
		/// </summary>
		/// <param name="pkgKeys">Pkg keys.</param>
		/// <param name="complete">Complete.</param>
		public void StartTitleViewDownload(List<string> pkgKeys, Action complete)
		{
			// Unlike StartDownload, this never advances the tutorial; on success it calls complete
			// and sets the finished flag.
			if (PackageManager.IsPackageDownloaded(pkgKeys))
			{
				complete.NullSafeInvoke();
				return;
			}
			CheckTitleCapacity(pkgKeys, complete);
		}

		/// <summary>
		/// キャッシュをクリア
		/// </summary>
		public void ClearCache()
		{
			// With both keys removed, the next CheckTutorial or CheckTitleDownload asks for the
			// choice again.
			SelmeVel.LocalStorage.DeleteKey(DownloadChoiceKey);
			SelmeVel.LocalStorage.DeleteKey(DownloadFinished);
		}

		/// <summary>
		/// 容量検査してからダウンロードをスタート
		/// </summary>
		private void CheckCapacity(List<string> pkgKeys, Action complete, bool fromSetting = false)
		{
			Instance.CheckDownloadableCapacity(pkgKeys, (PackageManager.DownloadCapacityInfo dlInfo) =>
			{
				// When there is too little storage, the download never starts, and the dialog's
				// only button returns to the title.
				if (dlInfo.DownloadCapacity > dlInfo.StorageCapacity)
				{
					// 最初のタイトル画面でストレージ容量足りません
					MessageDialog.Open(TitleDM.GetFirstTitleStrageShortageTitle(),
									   TitleDM.GetFirstTitleStrageShortageMessage(),
									   CommonDialog.DialogAttribute.YesButton,
									   delegate (CommonDialog.ButtonType type, IMemory memory)
					{
						Transition.BackToTitle(false);
					});
				}
				else
				{
					entryPoint.StartTitleDownload(PackageManager.DownloadPackage(pkgKeys, () =>
					{
						GoToTutorial(complete, fromSetting);
					}, (retry) =>
					{
						SuspendPackageDownload(pkgKeys, OpenCapacityShortageDialog, () =>
						{
							SystemMessageDialog.ConnectionErrorRetry(retry);
						});
					}));
				}
			});
		}

		private void CheckTitleCapacity(List<string> pkgKeys, Action complete)
		{
			Instance.CheckDownloadableCapacity(pkgKeys, (PackageManager.DownloadCapacityInfo dlInfo) =>
			{
				if (dlInfo.DownloadCapacity > dlInfo.StorageCapacity)
				{
					// 最初のタイトル画面でストレージ容量足りません
					MessageDialog.Open(TitleDM.GetFirstTitleStrageShortageTitle(),
									   TitleDM.GetFirstTitleStrageShortageMessage(),
									   CommonDialog.DialogAttribute.YesButton,
									   delegate (CommonDialog.ButtonType type, IMemory memory)
					{
						Transition.BackToTitle(false);
					});
				}
				else
				{
					entryPoint.StartTitleDownload(PackageManager.DownloadPackage(pkgKeys, () =>
					{
						// complete runs before the finished flag is written.
						complete.NullSafeInvoke();
						SetFinishDownloaded();
					}, (retry) =>
					{
						SuspendPackageDownload(pkgKeys, OpenCapacityShortageDialog, () =>
						{
							SystemMessageDialog.ConnectionErrorRetry(retry);
						});
					}));
				}
			});
		}

		private void GoToTutorial(Action complete, bool fromSetting = false)
		{
			// Clearing entryPoint means it must be set again before another capacity check or
			// download.
			entryPoint = null;
			if (!fromSetting)
			{
				// The tutorial path advances the tutorial and marks the download finished; the
				// setting path only calls complete.
				TutorialManager.NextTutorialAction(complete);
				SetFinishDownloaded();
			}
			else
			{
				complete.Invoke();
			}
		}

		private void SuspendPackageDownload(List<string> dlKeys, Action onShortage, Action onRetry)
		{
			onRetry.NullSafeInvoke();
		}

		private void OpenCapacityShortageDialog()
		{
			MessageDialog.Open(TitleDM.GetCapacityShortageTitle(),
							   TitleDM.GetCapacityShortageMessage(),
							   CommonDialog.DialogAttribute.YesButton,
							   delegate (CommonDialog.ButtonType type, IMemory memory)
			{
				Transition.BackToTitle(true);
			});
		}

		/// <summary>
		/// Shows the title download view and updates its progress each frame as finishCount /
		/// totalCount. It stops when all keys have reported, or after the frame where finishCount
		/// reaches totalCount - 1. With 3 keys (totalCount 2), progress shows 0 and then 0.5 before
		/// it stops. With one key (totalCount 0), the loop never runs, so there is no division by
		/// zero.
		/// </summary>
		IEnumerator WaitAsyncOperation()
		{
			float vaule = 0f;
			bool hideSts = false;
			Download download = Download.Show(Download.Type.Title);
			while (finishCount < totalCount && !hideSts)
			{
				vaule = ((float)finishCount / (float)totalCount);
				download.SetProgress(vaule, SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("Download_Package_Calc"));
				if (finishCount == totalCount - 1)
				{
					hideSts = true;
				}
				yield return null;
			}
		}

		#region member variables
		/// <summary>
		/// These strings serve as local storage keys and stored values.
		/// </summary>
		public readonly string DownloadChoiceKey = "DownloadChoiceKey";

		public readonly string ChoiceLight = "ChoiceLight";

		public readonly string ChoiceHeavy = "ChoiceHeavy";

		public readonly string DownloadFinished = "DownloadFinished";

		private static CheckLightOrHeavyDownload instance = null;
		#endregion
	}
}
