/*
 * Classifies a sound cue name into a SoundCategory once, in the constructor, using prefix checks
 * and static regexes. Instances are created only through SelmeVelCreate. Equality and hashing both
 * depend on CueName alone, so equal names act as the same dictionary key.
 */
using Penguin.DM.Dbapi;
using System;
using System.Text.RegularExpressions;

namespace Penguin.DM {
	/// <summary>
	/// CRIのサウンドトラックに存在する音源の情報
	/// </summary>
	public class SoundCueInfo {
		private SoundCueInfo(string cueName) {
			CueName = cueName;
			// The prefix picks the family before any regex runs, and IsMatch is unanchored. Within
			// "se" the tap pattern is tested first, so "se_0150" becomes LiveTapSe, "se_0320"
			// becomes LiveSe, and any other se name becomes plain Se.
			if (cueName.StartsWith("se")) {
				if (liveTapSeReg.IsMatch(cueName)) {
					Category = SoundCategory.LiveTapSe;
				} else if (liveSeReg.IsMatch(cueName)) {
					Category = SoundCategory.LiveSe;
				} else {
					Category = SoundCategory.Se;
				}
			} else if (cueName.StartsWith("vox") || cueName.StartsWith("fullvox")) {
				if (liveVoxReg.IsMatch(cueName)) {
					Category = SoundCategory.LiveVox;
				} else {
					Category = SoundCategory.Vox;
				}
			} else {
				// Names outside the se and vox prefixes default to Music. Only a name containing
				// "music_" without "_SABI" becomes LiveMusic: "music_a" is LiveMusic, while
				// "music_a_SABI" is Music.
				if (musicReg.IsMatch(cueName)) {
					if (notLiveMusicReg.IsMatch(cueName)) {
						Category = SoundCategory.Music;
					} else {
						Category = SoundCategory.LiveMusic;
					}
				} else {
					Category = SoundCategory.Music;
				}
			}
		}

		#region プロパティ
		/// <summary>
		/// ～などのカテゴリーを含まないCueの名前
		/// </summary>
		public string CueName { get; private set; }

		/// <summary>
		/// 外部Playerなど、切り抜いた文字列としてファイルを扱うときに、適切なディレクトリを特定するカテゴリ
		/// </summary>
		public Dbapi.SoundCategory Category { get; private set; }
		#endregion

		#region Regex
		static Regex liveTapSeReg	= new Regex(@"se_01[0-9]{2}");
		static Regex liveSeReg		= new Regex(@"se_0[2-5][0-9]{2}");
		static Regex musicReg		= new Regex(@"music_.*");
		static Regex notLiveMusicReg = new Regex(@".*_SABI");
		static Regex liveVoxReg		= new Regex(@"vox_.*_305[0-9]{4}");
		#endregion

		/// <summary>
		/// Cue名からSoundCueInfoを作成する
		/// </summary>
		/// <param name="cueName">Cue名</param>
		/// <returns>生成されたSoundCueInfo</returns>
		public static SoundCueInfo SelmeVelCreate(string cueName) {
			return new SoundCueInfo(cueName);
		}

		/// <summary>
		/// # SoundCueInfoの名前(CueName)をオブジェクト化した文字列を返す。
		/// </summary>
		/// <returns>"[SoundCueInfo: CueName={CueName}]"</returns>
		public override string ToString() {
			return string.Format("[SoundCueInfo: CueName={0}]", CueName);
		}

		/// <summary>
		/// オブジェクトのCueNameを比較する。
		/// </summary>
		/// <param name="obj">比較対象</param>
		/// <returns>同一なら真</returns>
		public override bool Equals(object obj) {
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}

			SoundCueInfo other = (SoundCueInfo)obj;
			return Equals(other);
		}

		/// <summary>
		/// Compares names with ordinal, case-sensitive string equality, matching the hash used by
		/// GetHashCode.
		/// </summary>
		public bool Equals(SoundCueInfo other) {
			return this.CueName.Equals(other.CueName);
		}

		/// <summary>
		/// ハッシュテーブルのキーとして扱う場合に必要
		/// </summary>
		/// <returns>キーを識別しやすくするためのCueNameのハッシュコード</returns>
		public override int GetHashCode() {
			return CueName.GetHashCode();
		}


	}
}
