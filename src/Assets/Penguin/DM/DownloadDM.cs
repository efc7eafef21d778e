/*
 * Provides download-related text and voice package keys. Package names come from one shared
 * format, and it is applied to an idol id plus a package stage that IdolDM derives from a love
 * level. GetLoveLevelStageVoicePackageInfo builds one idol's key, while GetMainPackageKeys lists
 * "main" and then the stage keys of every owned idol.
 */
using SelmeVel.Structure;
using System;
using System.Collections.Generic;

namespace Penguin.DM
{
	public static class DownloadDM
	{
		#region ダウンロードパッケージの総容量が足りない時のダイアログ
		public static string GetFreeSpaceShortageDialogTitle()
		{
			return SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("DownloadDM.GetFreeSpaceShortageDialogTitle");
		}
		#endregion
		#region ダウンロードパッケージの総容量が足りない時のメッセージ
		public static string GetFreeSpaceShortageMessageForLoveLevelStageVoice()
		{
			return SelmeVelDM.EmbeddedTextDM.GetEmbeddedText("DownloadDM.GetFreeSpaceShortageMessageForLoveLevelStageVoice");
		}
		#endregion
		#region パッケージ名
		/// <summary>
		/// Both methods format with this, so their keys agree; idol 12 at stage 3 gives "vox:12_3".
		/// </summary>
		private static readonly string PackageNameLoveLevelStageVoice = "vox:{0}_{1}";
		#endregion

		#region お気に入りIdol
		public static UserIdol FavoriteIdol
		{
			get
			{
				// A NullReferenceException while reading the user's favorite becomes null, so
				// callers must handle null.
				try
				{
					return SelmeVelDM.UserDM.FavoriteIdol;
				}
				catch (NullReferenceException)
				{
					return null;
				}
			}
		}
		#endregion

		#region 仲良しレベルステージごとのボイスパッケージ情報
		public class LoveLevelStageVoicePackageInfo
		{
			public LoveLevelStageVoicePackageInfo(int idolId, int loveLevelStage, int packageStage, string packageName)
			{
				IdolId = idolId;
				LoveLevelStage = loveLevelStage;
				PackageName = packageName;
				PackageStage = packageStage;
			}

			public int IdolId
			{
				get;
				private set;
			}

			public int LoveLevelStage
			{
				get;
				private set;
			}

			public int PackageStage
			{
				get;
				private set;
			}

			public string PackageName
			{
				get;
				private set;
			}
		}

		public static LoveLevelStageVoicePackageInfo GetLoveLevelStageVoicePackageInfo(int idolId, int loveLevel)
		{
			var loveLevelStage = SelmeVelDM.IdolDM.GetLoveLevelStage(loveLevel);
			var packageStage = SelmeVelDM.IdolDM.GetLoveLevelPackageStage(loveLevel);

			// The name uses the package stage, not the love level stage.
			var packageName = string.Format(PackageNameLoveLevelStageVoice, idolId, packageStage);

			return new LoveLevelStageVoicePackageInfo(idolId, loveLevelStage, packageStage, packageName);
		}
		#endregion

		#region メインパッケージのパッケージキー一覧を返す
		public static IEnumerable<string> GetMainPackageKeys()
		{
			// メインパッケージ
			yield return "main";

			// Idol所持分
			foreach (var idol in SelmeVelDM.UserDM.UserIdolByIdolId)
			{
				var packageStage = SelmeVelDM.IdolDM.GetLoveLevelPackageStage(idol.Value.LoveLevel);

				// Starting at 2 means a package stage of 1 or less adds no keys; stage 3 yields
				// stages 2 and 3.
				for (var i = 2; i <= packageStage; i++)
				{
					yield return string.Format(PackageNameLoveLevelStageVoice, idol.Key, i);
				}
			}
		}
		#endregion
	}
}
