using System.Collections.Generic;
using Penguin.DM.Dbapi;
using static Penguin.DM.LiveLogicDM;
using static Penguin.DM.LiveSupporterSelectDM;

namespace Penguin.DM
{
    /// <summary>
    /// ライブ一回分の設定 (通常・チュートリアル・SoundMan)
    /// </summary>
    public interface ILivePerformance
    {
        int TransactionId { get; }
        LiveCategory LiveCategory { get; }
        LiveMaster.Row LiveMaster { get; }
        LiveDifficultyMaster.Row LiveDifficultyMaster { get; }
        string CueName { get; }
        List<INoteInfo> NoteInfoList { get; }
        Dictionary<LiveScoreUpType, int> TapscoreDictionary { get; }
        int PoorToGreatCount { get; }
        int PoorToPerfectCount { get; }
        int BoostMagnification { get; }
        int ComboBonusActivationCycle { get; }
        Deck SelectedDeck { get; }
        LiveSupporter LiveSupporter { get; }
        int? SupporterLeaderSkillId { get; }
        CardInfo[] DeckCards { get; }
        Dictionary<int, CutInInfo>[] CutInInfoGroup { get; }
        HashSet<string> CutInSounds { get; }
        bool IsAuto { get; }
        int UIRandomSeed { get; }
    }
}
