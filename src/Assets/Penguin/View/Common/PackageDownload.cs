/*
 * Static helpers for the voice package tied to an idol and love level. One checks free storage
 * before running a callback, and the other starts the download. Both do nothing more when there is
 * no package info, PackageStage is 1, or the package is already downloaded.
 */
using System;
using Jackpot;
using Penguin.View.Common.Dialog;
using Penguin.DM;
using Penguin.Loader;

namespace Penguin.View.Common
{
	public class PackageDownload : ViewBase
	{
		public static void CheckLoveLevelStageVoiceDownloadableCapacity(Int32 idolId, Int32 loveLevel, Action callback)
		{
			var packageInfo = DownloadDM.GetLoveLevelStageVoicePackageInfo(idolId, loveLevel);

			// In these cases the callback runs at once and no capacity check is made.
			if (packageInfo == null||
				packageInfo.PackageStage == 1) {
				callback.NullSafeInvoke();
				return;
			}

			if (PackageManager.IsPackageDownloaded(packageInfo.PackageName)) {
				callback.NullSafeInvoke();
				return;
			}

			PackageManager.CheckDownloadableCapacity(packageInfo.PackageName, dlInfo => {
				// When the download is larger than the free storage, the callback never runs;
				// closing the dialog goes back to the title.
				if (dlInfo.DownloadCapacity > dlInfo.StorageCapacity) {
					MessageDialog.Open(DownloadDM.GetFreeSpaceShortageDialogTitle(), DownloadDM.GetFreeSpaceShortageMessageForLoveLevelStageVoice(), (b, mem) => {
						Transition.BackToTitle();
					});
					return;
				} else {
					callback.NullSafeInvoke();
				}
			});
		}

		public static PackageManager.DownloadPackageOperation StartDownloadingLoveLevelStageVoicePackage(Int32 idolId, Int32 loveLevel)
		{
			var packageInfo = DownloadDM.GetLoveLevelStageVoicePackageInfo(idolId, loveLevel);

			// Returns null when there is nothing to download, so callers have to handle a null
			// operation.
			if(packageInfo == null ||
				packageInfo.PackageStage == 1) {
				return null;
			}

			if(PackageManager.IsPackageDownloaded(packageInfo.PackageName)) {
				return null;
			}

			// Nothing runs on completion, and a connection error passes its retry action to the
			// retry dialog.
			return PackageManager.DownloadPackage(packageInfo.PackageName, () => { }, retry => SystemMessageDialog.ConnectionErrorRetry(retry));
		}
	}
}
