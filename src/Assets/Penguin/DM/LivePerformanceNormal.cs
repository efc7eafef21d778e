/*
 * Captures the fixed inputs and derived data for one normal live performance. The constructor
 * stores the chart, deck, supporter and scoring settings, then draws a fresh seed for the live. It
 * feeds that seed, the chart id and a turn count into a CardCutInRandom, adds each occupied deck
 * card with a weight, and keeps the cut-in events and voices it produces. Every property has a
 * private setter, so all values are set once during construction.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using static Penguin.DM.LiveLogicDM;
using static Penguin.DM.LiveSupporterSelectDM;

namespace Penguin.DM
{
    public class LivePerformanceNormal : ILivePerformance
    {
        public LivePerformanceNormal(LiveMaster.Row liveMaster, LiveDifficultyMaster.Row liveDifficultyMaster, LiveCategory liveCategory, string cueName, int transactionId, List<INoteInfo> noteInfoList, Deck selectedDeck, LiveSupporter liveSupporter, int? supporterLeaderSkillId, bool isAuto, Dictionary<LiveScoreUpType, int> tapscoreDictionary, int poorToGreatCount, int poorToPerfectCount, int boostMagnification)
        {
            LiveMaster = liveMaster;
            LiveDifficultyMaster = liveDifficultyMaster;
            LiveCategory = liveCategory;
            CueName = cueName;
            TransactionId = transactionId;
            NoteInfoList = noteInfoList;
            SelectedDeck = selectedDeck;
            LiveSupporter = liveSupporter;
            SupporterLeaderSkillId = supporterLeaderSkillId;
            IsAuto = isAuto;
            TapscoreDictionary = tapscoreDictionary;
            PoorToGreatCount = poorToGreatCount;
            PoorToPerfectCount = poorToPerfectCount;
            BoostMagnification = boostMagnification;
            // The array is sized to every deck slot, so indexes match deck positions, and empty
            // slots stay null.
            DeckCards = new CardInfo[selectedDeck.Cards.Count];

            // ライブ毎に乱数のシードを決めて管理する
            int uiRandomSeed = SelmeVel.UIRandom.Range(1, int.MaxValue);
            // The same seed goes to the debug state, to CardCutInRandom and to UIRandomSeed, so
            // all three refer to one value.
            SelmeVel.State.Inst.DebugState.LiveUIRandomSeed = uiRandomSeed;

            // ターン数が決まるタイミングでCutInのイベントパターンを決める
            ComboBonusActivationCycle = LiveDifficultySettingMaster.Get(liveDifficultyMaster.Difficulty).ComboBonusActivationCycle;
            // The turn count uses integer division: 500 notes with a cycle of 50 gives 10 turns,
            // while 49 notes gives 0.
            var cutinRandom = new CardCutInRandom(uiRandomSeed, liveMaster.Id, noteInfoList.Count / ComboBonusActivationCycle);

            // リーダーに設定できる人数を調べる
            int nCards = selectedDeck.Cards.Where(c => c.CardThumbnail != null).Count();

            for (int i = 0; i < selectedDeck.Cards.Count; i++)
            {
                DeckCards[i] = null;
                if (selectedDeck.Cards[i].CardThumbnail != null)
                {
                    var deck = selectedDeck.Cards[i];
                    var cardInfo = new CardInfo(deck.CardThumbnail);
                    DeckCards[i] = cardInfo;

                    // デフォルトは1人頭で3人分。リーダーが設定する値を調べる
                    int rate = 3;
                    if (selectedDeck.Cards[i].UserDeckCardIndexId == Constant.DeckLeaderCardIndexId)
                    {
                        // nCards includes the leader, so with 5 filled cards the leader weighs 8
                        // against 3 for each other card; with 2 or fewer filled cards the leader
                        // stays at 3.
                        rate = nCards > 2 ? 2 * (nCards - 1) : 3;
                    }
                    // Cards are added in deck slot order, and empty slots are skipped.
                    cutinRandom.AddCard(deck.CardThumbnail, rate);
                }
            }
            // Cut-in info and voices are read only after every card has been added, so all weights
            // are included.
            CutInInfoGroup = cutinRandom.GetCutInInfo();
            CutInSounds = cutinRandom.GetCutInVoices();
            UIRandomSeed = uiRandomSeed;
        }

        public LiveMaster.Row LiveMaster { get; private set; }
        public LiveDifficultyMaster.Row LiveDifficultyMaster { get; private set; }
        public LiveCategory LiveCategory { get; private set; }
        public string CueName { get; private set; }
        public int TransactionId { get; private set; }
        public List<INoteInfo> NoteInfoList { get; private set; }
        public Deck SelectedDeck { get; private set; }
        public LiveSupporter LiveSupporter { get; private set; }
        public int? SupporterLeaderSkillId { get; private set; }
        public bool IsAuto { get; private set; }
        public Dictionary<LiveScoreUpType, int> TapscoreDictionary { get; private set; }
        public int PoorToGreatCount { get; private set; }
        public int PoorToPerfectCount { get; private set; }
        public int BoostMagnification { get; private set; }
        public int ComboBonusActivationCycle { get; private set; }
        public CardInfo[] DeckCards { get; private set; }
        public Dictionary<int, CutInInfo>[] CutInInfoGroup { get; private set; }
        public HashSet<string> CutInSounds { get; private set; }
        public int UIRandomSeed { get; private set; }
    }
}
