/*
 * Provides content for the loading screen: a fixed BGM cue, an idol profile, a rotating tip and
 * idol voice cues. GetTip keeps its position in SelmeVel.State.Inst.HomeState.ChosenTipId, so
 * successive calls step through Normal tips in id order and wrap back to the lowest id. When
 * HomeState.FixedTip is set, the chosen tip is returned unchanged and marked as not switchable.
 * Voice cues are picked either at random or from an idol id and a counter.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Penguin.DM
{
	public static class LoadingDM
	{
		/// <summary>
		/// IsSwitchable is false only for the fixed tip, which GetTip keeps in place.
		/// </summary>
		public class Tip
		{
			public Tip(string text, bool isSwitchable)
			{
				this.Text = text;
				this.IsSwitchable = isSwitchable;
			}

			public string Text { get; private set; }

			public bool IsSwitchable { get; private set; }
		}

		public static SoundCueInfo GetBgmCue()
		{
			return SoundCueInfo.SelmeVelCreate("bgm_0000");
		}

		public static IdolProfile GetIdolProfile(int idolId)
		{
			return new IdolProfile(idolId);
		}

		public static Tip GetTip()
		{
			if (SelmeVel.State.Inst.HomeState.FixedTip)
			{
				// The fixed path requires ChosenTipId to hold a value, since .Value throws
				// InvalidOperationException otherwise; this path does not change the stored id.
				var tipsMasterRow = Dbapi.TipsMaster.Get(SelmeVel.State.Inst.HomeState.ChosenTipId.Value);
				return new Tip(tipsMasterRow.Tip, false);
			}
			else
			{
				Dbapi.TipsMaster.Row tipRow;

				if (!SelmeVel.State.Inst.HomeState.ChosenTipId.HasValue)
				{
					// No tip has been chosen yet, so a random Normal tip becomes the starting
					// point.
					var rows = Dbapi.TipsMaster.Select("WHERE tip_type = ?", Dbapi.TipType.Normal).ToList();
					tipRow = rows[SelmeVel.UIRandom.Range(rows.Count())];
				}
				else
				{
					// Takes the first Normal row returned with an id greater than the stored one.
					tipRow = Dbapi.TipsMaster.Select("WHERE id > ? AND tip_type = ?", SelmeVel.State.Inst.HomeState.ChosenTipId.Value, Dbapi.TipType.Normal).FirstOrDefault();

					if (tipRow == null)
					{
						// Past the last tip, the ORDER BY id query wraps to the lowest id; with
						// Normal ids 3, 5 and 9 and 9 stored, the next tip is 3.
						tipRow = Dbapi.TipsMaster.Select("WHERE tip_type = ? ORDER BY id", Dbapi.TipType.Normal).First();     // 最後のTipなので、最初に戻る
					}
				}

				// Storing the id lets the next call continue from this tip.
				SelmeVel.State.Inst.HomeState.ChosenTipId = tipRow.Id;

				return new Tip(tipRow.Tip, true);
			}
		}

		public static SoundCueInfo GetDownloadIdolVoice()
		{
			var CUES = new[]
			{
				"vox_otoya_3020002",
				"vox_masato_3020002",
				"vox_natsuki_3020002",
				"vox_tokiya_3020002",
				"vox_ren_3020002",
				"vox_syo_3020002",
				"vox_cecil_3020002",
				"vox_reiji_3020002",
				"vox_ranmaru_3020002",
				"vox_ai_3020002",
				"vox_camus_3020002",
			};
			// Picks one of the eleven fixed cues at random.
			string cue = CUES[SelmeVel.UIRandom.Range(CUES.Count())];
			return SoundCueInfo.SelmeVelCreate(cue);
		}

		public static SoundCueInfo GetDownloadIdolVoice(int idolId, int voiceCount)
		{
			string[] CUES;
			switch (idolId)
			{
				case 0:
					CUES = new[]
					{
						"vox_otoya_3020001",
						"vox_otoya_3020002",
						"vox_otoya_3020003",
					};
					break;
				case 1:
					CUES = new[]
					{
						"vox_masato_3020001",
						"vox_masato_3020002",
						"vox_masato_3020003",
					};
					break;
				case 2:
					CUES = new[]
					{
						"vox_natsuki_3020001",
						"vox_natsuki_3020002",
						"vox_natsuki_3020003",
					};
					break;
				case 3:
					CUES = new[]
					{
						"vox_tokiya_3020001",
						"vox_tokiya_3020002",
						"vox_tokiya_3020003",
					};
					break;
				case 4:
					CUES = new[]
					{
						"vox_ren_3020001",
						"vox_ren_3020002",
						"vox_ren_3020003",
					};
					break;
				case 5:
					CUES = new[]
					{
						"vox_syo_3020001",
						"vox_syo_3020002",
						"vox_syo_3020003",
					};
					break;
				case 6:
					CUES = new[]
					{
						"vox_cecil_3020001",
						"vox_cecil_3020002",
						"vox_cecil_3020003",
					};
					break;
				case 7:
					CUES = new[]
					{
						"vox_reiji_3020001",
						"vox_reiji_3020002",
						"vox_reiji_3020003",
					};
					break;
				case 8:
					CUES = new[]
					{
						"vox_ranmaru_3020001",
						"vox_ranmaru_3020002",
						"vox_ranmaru_3020003",
					};
					break;
				case 9:
					CUES = new[]
					{
						"vox_ai_3020001",
						"vox_ai_3020002",
						"vox_ai_3020003",
					};
					break;
				case 10:
					CUES = new[]
					{
						"vox_camus_3020001",
						"vox_camus_3020002",
						"vox_camus_3020003",
					};
					break;
				default:
					// Ids outside 0 to 10 return null, so callers must check the result.
					return null;
			}
			// The counter cycles through the three cues; voiceCount 4 gives 4 % 3 = 1, the second
			// cue. A negative count gives a negative remainder and throws
			// IndexOutOfRangeException.
			string cue = CUES[voiceCount % CUES.Length];
			return SoundCueInfo.SelmeVelCreate(cue);
		}
	}
}
