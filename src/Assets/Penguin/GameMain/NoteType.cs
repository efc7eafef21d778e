using Penguin.DM.Dbapi;

namespace Penguin.GameMain
{
    /// <summary>
    /// ノーツの演出の種類です
    /// </summary>
    public static class NoteType
    {
        /// <summary>特別な演出の無い、判定だけのノーツ(マッピングを持たない)</summary>
        public static readonly LiveNoteEffect PerfectEffect = default(LiveNoteEffect);
    }
}
