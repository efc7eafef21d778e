/*
 * Plays a card cut-in whenever the live combo crosses a multiple of
 * LiveLogicDM.EffectPlayComboCount. Awake reads the cut-in deck from LiveLogicDM, builds
 * card-to-idol and card-to-trigger maps and preloads the voices. BindPlayer must come before
 * LoadAssetsAsync and Play, because the loader registers its dictionary writes through the
 * player's AddLoadCallback and Play reads the player's music time. Play picks the card for the
 * current time, dresses that idol's animator with the card sprite and transform, and fires the
 * trigger, the voice and the rarity sound. Update stops the idol monitor rendering once that
 * animator has finished.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;
using Penguin.Loader;

namespace Penguin.View.LivePerformance
{
	public class CutInManager : MonoBehaviour
	{
		private Dictionary<int, string> triggerNames;
		private Dictionary<int, Sprite> sprites;
		private Dictionary<string, AnimatorController> animators;
		private Dictionary<int, string> idToIdolName;
		private HashSet<NoteCommand> lastNoteCommands = new HashSet<NoteCommand>();

		private Player player;

		private Penguin.DM.LiveLogicDM.CardInfo[] deckCards;
		private int prevComboCount;
		private int comboCount;

		MonitorIdolImage monitorIdolImage;

		// 再生中かどうか
		private bool isPlaying;
		// 再生中のアニメーター
		private AnimatorController playingAnimator;


		/// <summary>
		/// Maps an idol name to the id passed to LiveLogicDM.GetEffectPrefabAssetPath; a deck idol
		/// missing here gets no animator, so its cut-ins fail in Play.
		/// </summary>
		private Dictionary<string, string> idMap = new Dictionary<string, string> {
			{ "otoya",   "01710101" },
			{ "masato",  "01710102" },
			{ "natsuki", "01710103" },
			{ "tokiya",  "01710104" },
			{ "ren",     "01710105" },
			{ "syo",     "01710106" },
			{ "cecil",   "01710107" },
			{ "reiji",   "01710108" },
			{ "ranmaru", "01710109" },
			{ "ai",      "01710110" },
			{ "camus",   "01710111" },
		};

		// NOTE: プレイヤーを紐付けて初回だけ必要な初期化処理。
		public void BindPlayer(Player player, NoteCommand[] noteCommands, MonitorIdolImage monitorIdolImage)
		{
			this.player = player;
			this.monitorIdolImage = monitorIdolImage;
			this.SetUpLastNoteCommands(noteCommands.ToArray());
		}

		/// <summary>
		/// カットインを再生する関数
		/// </summary>
		public void Play()
		{
			int time = player.SoundManager.CurrentMusicTime;
			LiveLogicDM.CutInInfo cutInInfo = LiveLogicDM.GetCutInInfo(time);

			int cardId = cutInInfo.Card.CardId;
			int userCardId = cutInInfo.Card.UserCardId;

			// Each failed lookup logs and returns before anything is shown, so isPlaying and the
			// monitor stay as they were.
			if (!this.triggerNames.ContainsKey(cardId) || !this.idToIdolName.ContainsKey(cardId)) {
				PeLogger.Error("Failed to play CutIn. CardID : {0}", cardId);
				return;
			}

			if (!this.sprites.ContainsKey(userCardId)) {
				PeLogger.Error("CutIn sprite is not loaded. CardID : {0}", cardId);
				return;
			}

			string idolName = this.idToIdolName[cardId];
			if (!this.animators.ContainsKey(idolName)) {
				PeLogger.Error("CutIn animator is not loaded. IdolName : {0}", idolName);
				return;
			}
			AnimatorController animator = this.animators[idolName];
			// The CutIn component sits on the same cloned animator object, so the sprite and
			// transform changes land on the one instance kept for each idol.
			CutIn cutIn = this.animators[idolName].gameObject.GetComponent<CutIn>();

			cutIn.SetSprite(sprites[userCardId]);

			// ボイス再生とカットイン演出
			// #10240
			// 以下のデータを覚醒単位で変えることに
			// ・Scale
			// ・回転角度
			// ・XとY座標
			UpdateTransform(cutInInfo.Card, cutIn);

			string triggerName = this.triggerNames[cardId];
			// While the pre-full-combo voice plays, the trigger, voice and rarity sound are
			// skipped, but the lines below still mark playback and start monitor rendering.
			if (!this.player.VoiceEventManager.PreFullComboVoicePlaying) {
				animator.SetTrigger(triggerName);
				// ボイス再生
				SingletonMonoBehaviour<Sound>.Instance.Play(cutInInfo.Voice);

				// レアリティごとのCue再生
				Penguin.DM.SoundCueInfo cueInfo = LiveLogicDM.GetCutInCueSE(cutInInfo.Card.Rarity);
				if (cueInfo != null)
				{
					SingletonMonoBehaviour<Sound>.Instance.Play(cueInfo);
				}
			}

			// 再生開始
			isPlaying = true;
			playingAnimator = animator;
			if (monitorIdolImage != null) {
				monitorIdolImage.StartRendering();
			}
		}

		public void Pause()
		{
			foreach (AnimatorController animator in animators.Values) {
				EffectUtil.PauseAnimatorAndChildParticles(animator);
			}
		}

		public void Resume()
		{
			foreach (AnimatorController animator in animators.Values) {
				EffectUtil.ResumeAnimatorAndChildParticles(animator);
			}
		}

		public IAsyncOperation LoadAssetsAsync()
		{
			// Slot 0 loads the card sprites and slot 1 the idol animator prefabs;
			// MixedAsyncOperation combines both for the caller.
			IAsyncOperation[] array = new IAsyncOperation[2];

			int cardCount = 0;
			Dictionary<int, int> shortenToOrigin = new Dictionary<int, int>();
			// Null deck slots are skipped, and shortenToOrigin maps a compact index to the deck
			// index: deck [A, null, B] gives {0: 0, 1: 2} and cardCount 2.
			for (int i = 0; i < deckCards.Length; i++) {
				if (deckCards[i] == null) {
					continue;
				}
				shortenToOrigin[cardCount] = i;
				cardCount += 1;
			}

			string[] spriteFileNames = new string[cardCount];
			int spriteFileLength = 0;
			for (int i = 0; i < cardCount; i++) {
				int originalIndex = shortenToOrigin[i];
				spriteFileNames[i] = deckCards[originalIndex].IdolAssetPath;
				spriteFileLength += 1;
			}

			array[0] = AssetLoader.LoadAllAsync<Sprite>(spriteFileNames, (Sprite[] sprites) => {
				for (int i = 0; i < cardCount; i++) {
					// The loop variable is copied so each closure keeps its own index; sprite i
					// belongs to file name i and is stored under that card's UserCardId through
					// the player's load callbacks.
					int index = i;
					this.player.AddLoadCallback(() => {
						int originalIndex = shortenToOrigin[index];
						this.sprites[deckCards[originalIndex].UserCardId] = sprites[index];
					});
				}
			}, null);

			// 演出用アニメータープレハブのロード

			Dictionary<string, string> animatorPathMap = new Dictionary<string, string>();
			for (int i = 0; i < cardCount; i++) {
				int originalIndex = shortenToOrigin[i];
				string idolName = deckCards[originalIndex].IdolName;
				if (!idMap.ContainsKey(idolName)) {
					PeLogger.Error("Failed to load CutIn path. IdolName : {0}", idolName);
					continue;
				}
				// Several cards of the same idol share one prefab path, so each idol's animator is
				// loaded and cloned only once.
				if (!animatorPathMap.ContainsKey(idolName)) {
					string id = idMap[idolName];
					string path = LiveLogicDM.GetEffectPrefabAssetPath(id);
					animatorPathMap[idolName] = path;
				}
			}
			string[] prefabFileNames = animatorPathMap.Values.ToArray();

			array[1] = AssetLoader.LoadAllAsync<AnimatorController>(prefabFileNames, (AnimatorController[] orijinalAnimators) => {
				// Keys and Values of the same unchanged dictionary enumerate in the same order, so
				// name i pairs with loaded prefab i.
				string[] nameArray = animatorPathMap.Keys.ToArray();

				for (int i = 0; i < animatorPathMap.Count; i++) {
					int index = i;
					this.player.AddLoadCallback(() => {
						// Each prefab is cloned and parented under this manager, and the clone is
						// what Play, Pause and Resume drive.
						AnimatorController animator = UnityEngine.Object.Instantiate(orijinalAnimators[index]);
						animator.transform.SetParent(this.transform);
						this.animators[nameArray[index]] = animator;
					});
				}
			}, null);

			return new MixedAsyncOperation(array);
		}

		public void PostNoteProcessHandler(NoteCommand command)
		{
			// The combo baseline is updated before the skip check, so the notes skipped below
			// still move it.
			this.prevComboCount = this.comboCount;
			this.comboCount = LiveLogicDM.Combo;

			// fullComboダッシュ時にタップしたノーツはスルー
			if (this.lastNoteCommands.Contains(command)) {
				return;
			}

			// Integer division counts completed blocks: with a block of 50, combo 49 to 50 goes
			// from block 0 to block 1 and plays once, while a reset to 0 never plays.
			if (this.prevComboCount / LiveLogicDM.EffectPlayComboCount < this.comboCount / LiveLogicDM.EffectPlayComboCount) {
				this.Play();
			}
		}

		private void Awake()
		{
			this.sprites = new Dictionary<int, Sprite>();
			this.animators = new Dictionary<string, AnimatorController>();

			this.deckCards = LiveLogicDM.CutInCards;

			this.idToIdolName = new Dictionary<int, string>();
			for (int i = 0; i < this.deckCards.Length; i++) {
				if (this.deckCards[i] == null) {
					continue;
				}
				this.idToIdolName[this.deckCards[i].CardId] = this.deckCards[i].IdolName;
			}

			this.triggerNames = new Dictionary<int, string>();
			Dictionary<Penguin.DM.Dbapi.CardRarity, string> rarityMapping =
				new Dictionary<Penguin.DM.Dbapi.CardRarity, string> {
					{ Penguin.DM.Dbapi.CardRarity.Normal, "n" },
					{ Penguin.DM.Dbapi.CardRarity.Rare, "r" },
					{ Penguin.DM.Dbapi.CardRarity.SuperRare, "sr" },
					{ Penguin.DM.Dbapi.CardRarity.UltraRare, "ur" },
				};


			for (int i = 0; i < this.deckCards.Length; i++) {
				if (this.deckCards[i] == null) {
					continue;
				}
				int cardId = this.deckCards[i].CardId;
				// Rarity must be one of the four mapped values, or the indexer throws and Awake
				// stops here.
				string triggerName = rarityMapping[deckCards[i].Rarity];
				this.triggerNames[cardId] = triggerName;
			}

			List<Penguin.DM.SoundCueInfo> soundCueInfo = LiveLogicDM.GetExpectedCutInVoices();
			for (int i = 0; i < soundCueInfo.Count(); i++) {
				// Loads every cut-in voice LiveLogicDM expects for this live before any Play call.
				SingletonMonoBehaviour<Sound>.Instance.Load(soundCueInfo[i]);
			}
		}

		private void Update()
		{
			if (isPlaying == false || playingAnimator == null || this.monitorIdolImage == null) {
				return;
			}

			if (!playingAnimator.IsPlaying) {
				this.monitorIdolImage.StopRendering();
			}
		}

		// fullCombo更新時にリセット用の配列作る
		// 一つしか無ければ今回タップしたものだけ入ります
		private void SetUpLastNoteCommands(NoteCommand[] noteCommands)
		{
			// Empty input leaves the set empty.
			if (noteCommands.Length <= 0) {
				return;
			}

			// Collects the last note and each earlier note whose TapTime lies within
			// LiveTapLagEnableCalc of it, walking back and stopping at the first one outside, so
			// the notes must be ordered by TapTime; with the last note at 10000 and a lag of 200,
			// notes at 9900 and 9850 join and one at 9700 ends the walk.
			NoteCommand lastTapTiming = noteCommands[noteCommands.Length - 1];
			this.lastNoteCommands.Add(lastTapTiming);
			if (noteCommands.Length == 1) {
				return;
			}

			int enableTapTime = lastTapTiming.TapTime - Penguin.DM.Dbapi.Constant.LiveTapLagEnableCalc;
			for (int i = noteCommands.Length - 2; i >= 0; i--) {
				NoteCommand command = noteCommands[i];

				if (command.TapTime < enableTapTime) {
					break;
				}
				this.lastNoteCommands.Add(command);
			}
		}

		private void UpdateTransform(Penguin.DM.LiveLogicDM.CardInfo cardInfo, CutIn cutIn)
		{
			float offsetX = cardInfo.OffsetXToFix;
			float offsetY = cardInfo.OffsetYToFix;
			float scale = cardInfo.ScaleToFix;
			float degree = cardInfo.DegreeToFix;

			cutIn.SetTransform(offsetX, offsetY, scale, degree);
		}
	}
}
