/*
 * Picks a random voice cue for a scene from the voice-condition master, keeping only rows whose
 * required love-level stage is at or below the current stage of that row's idol. The three
 * overloads differ only in which idols count: one idol, a given set, or every idol in the idol
 * master. Each returns null when no row qualifies.
 */
using Penguin.DM.Dbapi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM.SelmeVelDM
{
	public class IdolVoiceDM
	{
		public static SoundCueInfo ChooseSoundCueInfo(VoiceScene voiceScene, int idolId)
		{
			int idolLoveLevelStage = IdolDM.GetIdolLoveLevelStage(idolId);

			// With a single idol, the stage bound fits in the query itself.
			VoiceConditionSceneMaster.Row[] array = (from s in VoiceConditionSceneMaster.Select("WHERE scene_type = ? AND idol_id = ? AND love_level_stage <= ?", new object[]
			{
				voiceScene,
				idolId,
				idolLoveLevelStage
			})
			select s).ToArray<VoiceConditionSceneMaster.Row>();

			if (array.Length > 0)
			{
				return SoundCueInfo.SelmeVelCreate(array[SelmeVel.UIRandom.Range(array.Length)].CueName);
			}
			return null;
		}

		public static SoundCueInfo ChooseSoundCueInfo(VoiceScene voiceScene, HashSet<int> idolIds)
		{
			var choosableRows = VoiceConditionSceneMaster.Select(string.Format("WHERE scene_type = ? AND idol_id IN ({0})", string.Join(",", idolIds.Select(s => s.ToString()).ToArray())), new object[] { voiceScene });
			// With several idols, each idol's stage is computed once into a dictionary, and rows
			// are then filtered in memory, because one query bound cannot vary per idol.
			var idolLoveLevelStages = idolIds.ToDictionary(i => i, i => IdolDM.GetIdolLoveLevelStage(i));

			VoiceConditionSceneMaster.Row[] array = choosableRows.Where(v => v.LoveLevelStage <= idolLoveLevelStages[v.IdolId]).ToArray();

			if (array.Length > 0)
			{
				return SoundCueInfo.SelmeVelCreate(array[SelmeVel.UIRandom.Range(array.Length)].CueName);
			}
			return null;
		}
		public static SoundCueInfo ChooseSoundCueInfo(VoiceScene voiceScene)
		{
			var choosableRows = VoiceConditionSceneMaster.Select("WHERE scene_type = ?", new object[] { voiceScene });
			// Stages are computed for every idol row in the idol master.
			var idolLoveLevelStages = IdolMaster.Select(string.Empty, new object[0]).ToDictionary(i => i.Id, i => IdolDM.GetIdolLoveLevelStage(i.Id));

			VoiceConditionSceneMaster.Row[] array = choosableRows.Where(v => v.LoveLevelStage <= idolLoveLevelStages[v.IdolId]).ToArray();

			if (array.Length > 0)
			{
				return SoundCueInfo.SelmeVelCreate(array[SelmeVel.UIRandom.Range(array.Length)].CueName);
			}
			return null;
		}
	}
}
