/*
 * Static helpers for an idol top screen. They build idol objects, group all master idols by group,
 * pick a voice cue or a random voice motion for an idol, and switch the user's favorite idol.
 * Changing the favorite sends a request, applies the returned user model, copies the favorite's
 * selected card into the shared State instance, and then runs the caller's callback. The remaining
 * methods are thin wrappers over constructors or locale lookups.
 */
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Penguin.DM
{
	public static class IdolTopDM
	{
		public static SoundCueInfo GetIdolSelectSystemVoiceCueInfo(int idolId)
		{
			return Penguin.DM.SelmeVelDM.IdolVoiceDM.ChooseSoundCueInfo(Penguin.DM.Dbapi.VoiceScene.IdolThumbnailTap, idolId);
		}
		public static IDictionary<Penguin.DM.Dbapi.IdolGroup, List<Idol>> GetAllGroupIdols()
		{
			Dictionary<Penguin.DM.Dbapi.IdolGroup, List<Idol>> dictionary = new Dictionary<Penguin.DM.Dbapi.IdolGroup, List<Idol>>();
			Penguin.DM.Dbapi.IdolGroup[] array = Enumerable.Cast<Penguin.DM.Dbapi.IdolGroup>(Enum.GetValues(typeof(Penguin.DM.Dbapi.IdolGroup))).ToArray<Penguin.DM.Dbapi.IdolGroup>();
			for (int i = 0; i < array.Length; i++)
			{
				Penguin.DM.Dbapi.IdolGroup key = array[i];
				dictionary.Add(key, new List<Idol>());
			}
			IEnumerable<Penguin.DM.Dbapi.IdolMaster.Row> enumerable = Penguin.DM.Dbapi.IdolMaster.Select(string.Empty, new object[0]);
			// OrderBy is stable, so each group's list is ascending by DisplayPriority, and ties
			// keep the order Select returned.
			foreach (Penguin.DM.Dbapi.IdolMaster.Row current in enumerable.OrderBy((Penguin.DM.Dbapi.IdolMaster.Row s) => s.DisplayPriority))
			{
				dictionary[current.IdolGroup].Add(new Idol(current));
			}
			return dictionary;
		}
		public static Idol GetFavoriteIdol()
		{
			int favoriteIdolId = Penguin.DM.SelmeVelDM.UserDM.FavoriteIdol.IdolId;
			return new Idol(favoriteIdolId);
		}
		public static Idol GetIdol(int idolId)
		{
			return new Idol(idolId);
		}
		public static VoiceMotion GetFavoriteIdolVoiceMotion(int idolId)
		{
			int idolLoveLevelStage = Penguin.DM.SelmeVelDM.IdolDM.GetIdolLoveLevelStage(idolId);
			// Matching rows with a stage at or below the idol's current stage means reaching a
			// higher stage widens the pool the random pick draws from.
			Penguin.DM.Dbapi.VoiceMotionConditionIdolMaster.Row[] array = Enumerable.ToArray<Penguin.DM.Dbapi.VoiceMotionConditionIdolMaster.Row>(Penguin.DM.Dbapi.VoiceMotionConditionIdolMaster.Select("WHERE condition_type = ? AND idol_id = ? AND love_level_stage <= ?", new object[]
			{
				Penguin.DM.Dbapi.VoiceMotionConditionType.FavoriteIdolChange,
				idolId,
				idolLoveLevelStage
			}));
			int index = SelmeVel.UIRandom.Range(array.Length);
			return VoiceMotion.SelmeVelCreate(array[index].VoiceMotionId);
		}
		public static void ChangeFavoriteIdol(Idol idol, Action<Idol> callback)
		{
			// An unchanged favorite calls back at once and sends no request.
			if (idol.IdolId == Penguin.DM.SelmeVelDM.UserDM.FavoriteIdol.IdolId)
			{
				callback(idol);
				return;
			}
			new SelmeVel.SVAPI.ChangeFavoriteIdol().Send(new ChangeFavoriteIdolRequest(idol.IdolId), delegate(UserModelResponse res)
			{
				// The model update must come first so FavoriteIdol already reflects the new idol
				// when its SelectedCardId is copied.
				Penguin.DM.SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
				State.Inst.FavoriteIdolCardId = Penguin.DM.SelmeVelDM.UserDM.FavoriteIdol.SelectedCardId;
				callback(idol);
			});
		}
		public static BackgroundTheme GetBackgroundImageAssetTheme()
		{
			return new BackgroundTheme();
		}
		public static BackgroundTheme GetBackgroundImageAssetTheme(int idolId)
		{
			return new BackgroundTheme(idolId, false);
		}
		public static IdolProfile GetIdolProfile(int idolId)
		{
			return new IdolProfile(idolId);
		}
		public static string GetTitleText()
		{
			return LocaleDM.GetText("idol", "ui_View_Idol_IdolTop_1");
		}
		public static string GetDetailText()
		{
			return LocaleDM.GetText("idol", "ui_View_Idol_IdolTop_4");
		}
	}
}
