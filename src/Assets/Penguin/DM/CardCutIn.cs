/*
 * Builds, before play, every card cut-in for each cut-in number and each pattern, drawing cards
 * and voice cues from one seeded Random. Callers add all cards with AddCard, call GetCutInInfo,
 * then read GetCutInVoices, whose set GetCutInInfo fills as it draws. Card draws are weighted and
 * try to skip the pattern's previous card. Voice draws are weighted and skip cues already used in
 * the live until none remain.
 */
using Penguin.DM.Dbapi;
using System;
using System.Collections.Generic;
using System.Linq;
using static Penguin.DM.LiveLogicDM;

namespace Penguin.DM
{
	/// <summary>
	/// 歌唱カードのカットインを決定するクラス
	/// <para>カウントの出現頻度、歌唱のカットイン行数情報をもとにカードのカットイン情報を作成する役割を担う</para>
	/// <para>カットインが決まることは</para>
	/// <para>カットインの回数(○回目)、排出されるカットインカード、カットイン音源(min?～max?には別cueNameが割り当てられているものとする)　が決定すること</para>
	/// <para>m カウント数 × n カードから、常にコントロールされた乱数を組み合わせ、重複UIを伴わせないカットインが出力できれば良い。</para>
	/// <para>コントロールされたと表記しているのは、ガチャライブ中に画面の設定変更をしても問題を起こさないようにするための動作であるため、</para>
	/// <para>ライブ開始前に十分な計算を行い、プレイ中は計算結果を参照するのみとしたい。</para>
	/// </summary>
	public class CardCutInRandom {
		/// <summary>
		/// 出現するカードと重み付きを入れる。同じ数値となればほぼ対称性を維持できないはず。(数学とか手出してないので)
		/// <para>カードの重みは多いほど最も前に出現するようになる計算を行う。</para>
		/// <para>ただし、重複UIがあり得るので初回出現時のみの計算で使用する。</para>
		/// </summary>
		Dictionary<CardThumbnail, int> cardWeights = new Dictionary<CardThumbnail, int>();

		/// <summary>歌唱カードの各キャラクターカットインに使用する音源とランクごとの率をすべて含むマスター情報</summary>
		List<VoiceLiveCutinMaster.Row> voiceLiveCutinMaster = new List<VoiceLiveCutinMaster.Row>();
		
		/// <summary>ライブに参加しているキャラクターが入っている</summary>
		HashSet<int> liveIdolIds = new HashSet<int>();

		/// <summary>1曲中に発生するカットインの回数</summary>
		int cutInLength;

		/// <summary>このインスタンスで使う乱数</summary>
		Random random;

		/// <summary>すでにカットインした音源</summary>
		HashSet<string> chooseVoices = new HashSet<string>();

		/// <summary>
		/// ＣＴＯＲ
		/// </summary>
		/// <param name="randomSeed">このインスタンス内の乱数を出現させるときのシード値</param>
		/// <param name="liveId">ライブ作品のID</param>
		/// <param name="c">カットイン回数</param>
		public CardCutInRandom(int randomSeed, int liveId, int c) {
			// 怪しくないようにコントロールする。gacha_live中にstatic変数が壊れることが危惧されるので、インスタンス化しておく。
			random = new Random(randomSeed);
			voiceLiveCutinMaster = VoiceLiveCutinMaster.Select(string.Empty).ToList();

			foreach (var d in LiveIdolSetMaster.Select("WHERE live_id = ?", liveId)) {
				liveIdolIds.Add(d.IdolId);
			}

			cutInLength = c;
		}

		/// <summary>
		/// 候補となるカードを足す。
		/// <para>シャッフルとか特殊な効果について考える知恵が生まれたらそれ用の関数を足すこと。</para>
		/// </summary>
		/// <param name="cardThumbnail">ライブ設定、デッキ情報から推測するカードサムネイル</param>
		/// <param name="weight">登場しやすさ。大きくなるほど最も早く出現しやすくなる。</param>
		public void AddCard(CardThumbnail cardThumbnail, int weight = 1) {
			// Dictionary.Add throws if an equal thumbnail was already added, so each card can be
			// added once.
			cardWeights.Add(cardThumbnail, weight);
		}

		/// <summary>
		/// 計算結果を返すメソッド
		/// <para>LiveCutIn箇所に適用する計算式を確認すること。スコアに関する計算はプレイヤー目線で多数の計算式があるので、根拠となるものを条件置き、</para>
		/// <para>わかりやすい形式で整理しておくべきである。そのほうがデバッグも捗るはずだから</para>
		/// </summary>
		public Dictionary<int, CutInInfo>[] GetCutInInfo() {
			// Each pattern's dictionary is keyed by the 1-based cut-in number; -1 marks no
			// previous card, so a pattern's first draw may pick any card.
			var cutIns = new Dictionary<int, CutInInfo>[Constant.LiveCutInPattern];
			var prevUserCardIds = new int[Constant.LiveCutInPattern];
			for (var num = 0; num < Constant.LiveCutInPattern; num++) {
				cutIns[num] = new Dictionary<int, CutInInfo>();
				prevUserCardIds[num] = -1;
			}

			for (var i = 1; i <= cutInLength; i++) {
				CardThumbnail card = null;
				string chooseVoice = string.Empty;
				for (var num = 0; num < Constant.LiveCutInPattern; num++) {
					// With cutInLength 5, integer halving makes i = 3..5 the second half. There,
					// later patterns reuse the card and voice last drawn in this round unless it
					// equals their own previous card, which sends them to a fresh draw excluding
					// it. For num 0 the test fails before card, still null, is read.
					if (i > cutInLength / 2 && num >= 1 && prevUserCardIds[num] != card.UserCardId) {
						// 後半はCutInパターン1をコピーする
						prevUserCardIds[num] = card.UserCardId;
					} else {
						card = ChooseCard(prevUserCardIds[num]);
						var midx = CardMaster.Get(card.CardId);
						prevUserCardIds[num] = card.UserCardId;
						// Cards of idols singing in this live may take SingerOnly rows; cards of
						// other idols exclude them.
						if (liveIdolIds.Contains(midx.IdolId)) {
							// Rows must belong to the card's idol, have a cut-in count range
							// containing i and a rarity no higher than the card's.
							chooseVoice = ChooseCutInVoice(voiceLiveCutinMaster.Where(x =>  x.IdolId == midx.IdolId
								&& x.MinCutinCount <= i
								&& i <= x.MaxCutinCount
								&& x.Rarity <= midx.Rarity
								));
						} else {
							chooseVoice = ChooseCutInVoice(voiceLiveCutinMaster.Where(x =>  x.IdolId == midx.IdolId
								&& x.MinCutinCount <= i
								&& i <= x.MaxCutinCount
								&& x.Rarity <= midx.Rarity
								&& !x.SingerOnly
								));
						}
					}
					cutIns[num].Add(i, new CutInInfo(new CardInfo(card), SoundCueInfo.SelmeVelCreate(chooseVoice)));
				}
			}
			return cutIns;
		}

		/// <summary>
		/// ライブで使用するカットインボイスの名前集合
		/// </summary>
		/// <returns></returns>
		public HashSet<string> GetCutInVoices() {
			return chooseVoices;
		}

		/// <number>CardCutInのカード抽選</number>
		/// <summary>このクラスに加えているcardWeightsから排出カードを決定する</summary>
		CardThumbnail ChooseCard(int prevUserCardId = -1) {
			// With one card its previous use is not excluded, so that card repeats at every
			// cut-in.
			if (cardWeights.Count() == 1) {
				return cardWeights.First().Key; // 決定権が一つしかないなら排出カードは決定
			}
			// カードを抽選
			var candidate = cardWeights.Where(c => c.Key.UserCardId != prevUserCardId); // 候補
			// Weighted draw: weights 6, 3, 3 sum to 12; n = 7 falls to 1, then -2, so the second
			// card is picked. With no candidates or zero total weight, n stays 0 and the exception
			// below is thrown.
			var n = random.Next(candidate.Select(v => v.Value).Sum());
			foreach (var card in candidate) {
				n -= card.Value;
				if (n < 0) {
					return card.Key;
				}
			}
			throw new Exception();
		}

		/// <summary>
		/// CardCutInのカットイン音源抽選
		/// </summary>
		/// <param name="candidate">該当候補</param>
		/// <returns>音源名</returns>
		string ChooseCutInVoice(IEnumerable<VoiceLiveCutinMaster.Row> candidate) {
			var weightDictionary = candidate.Where(c => !chooseVoices.Contains(c.CueName))
				.ToDictionary(k => k.CueName, v => v.Weight);

			// Once every unused cue is gone or weighs nothing, all candidates are allowed again,
			// so cues repeat only after that.
			if (weightDictionary.Values.Sum() <= 0) {
				// 次に候補となる該当無し
				weightDictionary = candidate.ToDictionary(k => k.CueName, v => v.Weight);
			}

			var n = random.Next(weightDictionary.Values.Sum());
			foreach (var d in weightDictionary) {
				n -= d.Value;
				if (n < 0) {
					chooseVoices.Add(d.Key);
					return d.Key;
				}
			}
			// Reached when candidates are empty or weigh zero, as n is then 0 and never drops
			// below zero; this cue is not recorded in chooseVoices.
			return "se_0000";
		}

	}
}
