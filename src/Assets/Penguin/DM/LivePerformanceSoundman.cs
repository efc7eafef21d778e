/*
 * Builds the ILivePerformance data for a live from fixed settings: user deck 1, a fixed tap score
 * table, no supporter and manual play. The constructor also precomputes every card cut-in before
 * play. It draws a UI random seed, records it in the debug state, feeds it to CardCutInRandom with
 * weighted deck cards, and stores the resulting cut-in table, voice set and seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using static Penguin.DM.LiveLogicDM;
using static Penguin.DM.LiveSupporterSelectDM;

namespace Penguin.DM {
	/// <summary>
	/// ライブのデータクラス
	/// </summary>
	public class LivePerformanceSoundman : ILivePerformance {

		/// <summary>
		/// ライブデータの初期化。
		/// </summary>
		/// <param name="liveMaster"></param>
		/// <param name="liveDifficultyMaster"></param>
		/// <param name="noteInfoList"></param>
		public LivePerformanceSoundman(LiveMaster.Row liveMaster, LiveDifficultyMaster.Row liveDifficultyMaster, List<INoteInfo> noteInfoList) {
			LiveMaster = liveMaster;
			LiveDifficultyMaster = liveDifficultyMaster;
			LiveCategory = LiveCategory.Permanent;
			CueName = liveMaster.CueName;
			TransactionId = 1374;
			NoteInfoList = noteInfoList;
			SelectedDeck = DeckDM.GetDeckByUserDeckId(1);
			LiveSupporter = null;
			SupporterLeaderSkillId = null;
			IsAuto = false;
			TapscoreDictionary = new Dictionary<LiveScoreUpType, int>();
			// ScoreUp entries are twice the plain judgement values, e.g. Perfect 800 against
			// ScoreUpPerfect 1600.
			TapscoreDictionary[LiveScoreUpType.ScoreUpMaxperfect] =	2000;
			TapscoreDictionary[LiveScoreUpType.ScoreUpPerfect] =	1600;
			TapscoreDictionary[LiveScoreUpType.ScoreUpGreat] =		1400;
			TapscoreDictionary[LiveScoreUpType.ScoreUpOk] =			1000;
			TapscoreDictionary[LiveScoreUpType.ScoreUpMiss] =		0;
			TapscoreDictionary[LiveScoreUpType.Maxperfect] =		1000;
			TapscoreDictionary[LiveScoreUpType.Perfect] =			800;
			TapscoreDictionary[LiveScoreUpType.Great] =				700;
			TapscoreDictionary[LiveScoreUpType.Ok] =				500;
			TapscoreDictionary[LiveScoreUpType.Miss] =				0;
			TapscoreDictionary[LiveScoreUpType.Cutin] =				500;
			TapscoreDictionary[LiveScoreUpType.FullCombo] =			4000;
			TapscoreDictionary[LiveScoreUpType.LongNoteHold] =		100;
			PoorToGreatCount = 0;
			PoorToPerfectCount = 0;
			BoostMagnification = 0;
			var selectedDeck = SelectedDeck;
			DeckCards = new CardInfo[selectedDeck.Cards.Count];
			
			// The same seed goes to the debug state, to CardCutInRandom and to UIRandomSeed, so
			// the seed behind this live's cut-in draws can be read back.
			var uiRandomSeed = UIRandom.Range(1, int.MaxValue);
			
			State.Inst.DebugState.LiveUIRandomSeed = uiRandomSeed; // デバッグ情報に登録
			ComboBonusActivationCycle = LiveDifficultySettingMaster.Get(liveDifficultyMaster.Difficulty).ComboBonusActivationCycle;

			// The cut-in count is the note count integer-divided by the combo bonus cycle, e.g.
			// 505 notes with a cycle of 50 give 10; the cycle must not be zero here.
			var cardCutInRandom = new CardCutInRandom(uiRandomSeed, liveMaster.Id, noteInfoList.Count / ComboBonusActivationCycle);
			
			// Counts only filled slots; empty slots stay null in DeckCards, keeping slot
			// positions, and are never offered as cut-in cards.
			var cards = selectedDeck.Cards.Where(c => c.CardThumbnail != null).Count();
			for (var i = 0; i < selectedDeck.Cards.Count; i++) {
				DeckCards[i] = null;
				if (selectedDeck.Cards[i].CardThumbnail != null) {
					var deckCard = selectedDeck.Cards[i];
					var di = new CardInfo(deckCard.CardThumbnail);
					DeckCards[i] = di;
					
					// Example: with five filled slots the leader weighs 2 × 4 = 8 and each other
					// card 3, so its first-draw chance is 8 in 20; with two or fewer filled slots
					// the leader weighs 3 like the rest.
					var weight = 3;
					if (selectedDeck.Cards[i].UserDeckCardIndexId == Constant.DeckLeaderCardIndexId) {
						weight = cards > 2 ? 2 * (cards - 1) : 3; // 2枚以上は自身の重みの2倍(たぶん)
					}
					cardCutInRandom.AddCard(deckCard.CardThumbnail, weight);
				}
			}
			// GetCutInInfo must follow every AddCard call and precede GetCutInVoices, which
			// returns the cue set filled during these draws.
			CutInInfoGroup = cardCutInRandom.GetCutInInfo();
			CutInSounds = cardCutInRandom.GetCutInVoices();
			UIRandomSeed = uiRandomSeed;
		}

		#region プロパティ
		/// <summary>ライブマスター行インスタンス</summary>
		public LiveMaster.Row LiveMaster { get; private set; }

		/// <summary>ライブ難易度マスター行インスタンス</summary>
		public LiveDifficultyMaster.Row LiveDifficultyMaster{ get; private set; }

		/// <summary>常設ライブかガチャライブ</summary>
		public LiveCategory LiveCategory{get; private set;}
		
		/// <summary>Csriptで指定する効果音名</summary>
		public string CueName { get; private set; }

		/// <summary>.-n-.</summary>
		public int TransactionId { get; private set; }

		/// <summary>表示順などにソートされたノーツ情報</summary>
		public List<INoteInfo> NoteInfoList { get; private set; }

		/// <summary>編成済みのデッキ</summary>
		public Deck SelectedDeck { get; private set; }

		/// <summary>選択されたサポーター</summary>
		public LiveSupporter LiveSupporter { get; private set; }

		/// <summary>サポーターのリーダースキルに紐づいたライブステージ効果ID</summary>
		public int? SupporterLeaderSkillId { get; private set; }

		/// <summary>オート演奏かどうか</summary>
		public bool IsAuto { get; private set; }
		
		/// <summary>スコア情報</summary>
		public Dictionary<LiveScoreUpType, int> TapscoreDictionary { get; private set; }
		
		/// <summary>あと○ノーツでグレートになる</summary>
		public int PoorToGreatCount { get; private set; }
		
		/// <summary>あと○ノーツでパーフェクトになる</summary>
		public int PoorToPerfectCount { get; private set; }
		
		/// <summary>ブースト倍率。Mathfで計算済みの値。</summary>
		public int BoostMagnification { get; private set; }

		/// <summary>コンボボーナス発生間隔</summary>
		public int ComboBonusActivationCycle { get; private set; }

		/// <summary>編集済みのデッキカード情報。スロット順は0～8</summary>
		public CardInfo[] DeckCards { get; private set; }
		
		/// <summary>.-n-. /// 注意事項：ファイル名ではなくSE名</summary>
		public Dictionary<int, CutInInfo>[] CutInInfoGroup{ get; private set; }

		/// <summary>.-n-. /// 注意事項：ファイル名ではなくSE名</summary>
		public HashSet<string> CutInSounds { get; private set; }

		/// <summary>UIrandomに設定するシード値</summary>
		public int UIRandomSeed { get; private set; }
		#endregion
	}
}
