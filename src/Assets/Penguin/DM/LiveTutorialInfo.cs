/*
 * Builds the ILivePerformance data for the tutorial live. It takes the user's deck with the
 * smallest key, fills every tap score and both poor-to counts from Constant.TutorialScoreList, and
 * replaces the deck's cards with thumbnails built from Constant.TutorialCardIdList. It then draws
 * a UI random seed, records it for debugging, weights each card for CardCutInRandom and stores the
 * resulting cut-in table, voice set and seed before play.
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
	public class LivePerformanceTutorial : ILivePerformance {

		/// <summary>
		/// ライブデータの初期化。
		/// </summary>
		/// <param name="liveMaster"></param>
		/// <param name="liveDifficultyMaster"></param>
		/// <param name="noteInfoList"></param>
		public LivePerformanceTutorial(LiveMaster.Row liveMaster, LiveDifficultyMaster.Row liveDifficultyMaster, List<INoteInfo> noteInfoList) {
			LiveMaster = liveMaster;
			LiveDifficultyMaster = liveDifficultyMaster;
			LiveCategory = LiveCategory.Permanent; // ライブチュートリアルは未対応なので、とりあえず常設でライブを実行する。
			CueName = liveMaster.CueName;
			TransactionId = 1374; // DB上の値がnullなので、便宜上プランナーから受け取ったIDを指定しておく。
			NoteInfoList = noteInfoList;
			// Decks are ordered by their key in UserDM.UserDeckById and the first is used; First
			// throws InvalidOperationException if the user has no deck.
			SelectedDeck = UserDM.UserDeckById.OrderBy(d => d.Key).Select(d => DeckDM.GetDeckByUserDeckId(d.Value.DeckId)).First();
			LiveSupporter = null;
			SupporterLeaderSkillId = null;
			IsAuto = false;
			// TutorialScoreList is read at indices 0 to 14 here and below, so it needs at least 15
			// entries.
			TapscoreDictionary = new Dictionary<LiveScoreUpType, int>() {
				{LiveScoreUpType.ScoreUpMaxperfect, Constant.TutorialScoreList[0]},
				{LiveScoreUpType.ScoreUpPerfect, Constant.TutorialScoreList[1]},
				{LiveScoreUpType.ScoreUpGreat, Constant.TutorialScoreList[2]},
				{LiveScoreUpType.ScoreUpOk, Constant.TutorialScoreList[3]},
				{LiveScoreUpType.ScoreUpMiss, Constant.TutorialScoreList[4]},
				{LiveScoreUpType.Maxperfect, Constant.TutorialScoreList[5]},
				{LiveScoreUpType.Perfect, Constant.TutorialScoreList[6]},
				{LiveScoreUpType.Great, Constant.TutorialScoreList[7]},
				{LiveScoreUpType.Ok, Constant.TutorialScoreList[8]},
				{LiveScoreUpType.Miss, Constant.TutorialScoreList[9]},
				{LiveScoreUpType.LongNoteHold, Constant.TutorialScoreList[10]},
				{LiveScoreUpType.FullCombo, Constant.TutorialScoreList[11]},
				{LiveScoreUpType.Cutin, Constant.TutorialScoreList[12]}
			};
			PoorToGreatCount = Constant.TutorialScoreList[13];
			PoorToPerfectCount = Constant.TutorialScoreList[14];
			BoostMagnification = 1;
			var selectedDeck = SelectedDeck;
			// DeckCards is sized by the deck's card count while the loop below runs MaxDeckCardNum
			// times, so the deck and TutorialCardIdList must both have at least that many entries.
			DeckCards = new CardInfo[selectedDeck.Cards.Count];

			var uiRandomSeed = UIRandom.Range(1, int.MaxValue);

			State.Inst.DebugState.LiveUIRandomSeed = uiRandomSeed; // デバッグ情報に登録
			ComboBonusActivationCycle = LiveDifficultySettingMaster.Get(liveDifficultyMaster.Difficulty).ComboBonusActivationCycle;

			// Cut-in count is the note count integer-divided by the combo bonus cycle, e.g. 300
			// notes with a cycle of 30 give 10.
			var cardCutInRandom = new CardCutInRandom(uiRandomSeed, liveMaster.Id, noteInfoList.Count / ComboBonusActivationCycle);

			var maxDeckCardNum = Constant.MaxDeckCardNum;
			var tutorialCardIdList = Constant.TutorialCardIdList;
			for (var i = 0; i < maxDeckCardNum; i++) {
				DeckCards[i] = null;
				var card = selectedDeck.Cards[i];
				// DeckCardからCardThumbnailが作れないのでダミーの.-n-.を作成する
				DeckCards[i] = new CardInfo(new CardThumbnail(i + 1, tutorialCardIdList[i]));
				var weight = 3;
				// The leader ID is compared with i + 1 because the loop index is 0-based. As every
				// slot is filled, the weight uses MaxDeckCardNum: with nine slots the leader
				// weighs 16 and the other eight 3 each, giving it 16 in 40 on a first draw.
				if (i == Constant.DeckLeaderCardIndexId - 1) {
					weight = maxDeckCardNum > 2 ? 2 * (maxDeckCardNum - 1) : 3; // 2枚以上は自身の重みの2倍(たぶん)
				}
				cardCutInRandom.AddCard(new CardThumbnail(i + 1, tutorialCardIdList[i]), weight);
			}
			// GetCutInVoices must come after this call, since GetCutInInfo is what fills the
			// returned cue set.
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
