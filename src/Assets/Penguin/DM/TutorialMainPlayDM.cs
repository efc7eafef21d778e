/*
 * Decides which first-play guide step to show by checking the user's saved progress in a fixed
 * order: story read, live cleared, gacha drawn and card leveled up. The first unmet check decides
 * the result. IsTutorial reads its own clear flag instead.
 */
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel;
using SelmeVel.Structure;
using SelmeVel.SVAPI;

namespace Penguin.DM
{
	public static class TutorialMainPlayDM
	{
		/// <summary>
		/// ゲームを始めた直後に一度行うチュートリアルの進捗状態を返します。
		/// ストーリー編１章１ヶ所目を読み、１曲以上クリアしていればそれ以降の場所を返します。
		/// </summary>
		public static TutorialMainPlay GetCurrentGuideProgress()
		{
			var masterRow = StoryMainPartMaster.Get(Constant.StoryChapterFirst, 1);
			// ストーリーを読む前
			if (State.Inst == null
					|| !SelmeVelDM.UserDM.UserStoryMainPartById.ContainsKey(masterRow.Id)
					|| !SelmeVelDM.UserDM.UserStoryMainPartById[masterRow.Id].ReadEpisodeNo.HasValue)
			{
				return TutorialMainPlay.MainStory;
			}
			// ストーリー途中
			var readEp = SelmeVelDM.UserDM.UserStoryMainPartById[masterRow.Id].ReadEpisodeNo;
			// A value of 1 returns MainStory2, while 2 or more falls through to the live check.
			if (readEp.HasValue && readEp.Value < 2)
				return TutorialMainPlay.MainStory2;

			// ライブを１つもクリアしていない場合
			if (SelmeVelDM.UserDM.UserLiveDifficultyById.Sum(row => row.Value.ClearCount) == 0)
				return TutorialMainPlay.Live;

			// ガチャを引いていない場合
			if (!SelmeVelDM.UserDM.TutorialMainPlayGacha)
				return TutorialMainPlay.Gacha;

			// カードを強化していない場合
			if (!SelmeVelDM.UserDM.TutorialMainPlayCardLevelUp)
				return TutorialMainPlay.Lesson;

			return TutorialMainPlay.Finished;
		}

		public static string GetGuideBarrierPath()
		{
			return Constant.TutorialGuideBarrierPath;
		}

		public static bool IsTutorial()
		{
			return !SelmeVelDM.UserDM.IsTutorialMainPlayClear;
		}
	}
}
