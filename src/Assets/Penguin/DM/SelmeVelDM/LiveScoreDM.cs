/*
 * Picks the scoring category for one judged tap from its accuracy and from whether the note is a
 * score-up skill note. Score-up notes get a category of their own for each accuracy. Every other
 * note type falls back to the plain category for the same accuracy.
 */
using System;
using Penguin.DM.Dbapi;


namespace Penguin.DM.SelmeVelDM
{
    /// <summary>
    /// ライブスコア関連の DM.
    /// </summary>
    public class LiveScoreDM
    {
        public LiveScoreDM ()
        {
        }

        /// <summary>
        /// 判定種別とノートタイプからスコア加算の種類を表すタイプを返却する.
        ///
        /// <param name="accuracy">判定種別</param>
        /// <param name="liveSkillNoteType">ノートタイプ</param>
        /// <returns>スコア加算の種類を表すタイプ</returns>
        /// </summary>
        public static LiveScoreUpType GetLiveScoreUpType(LiveTapAccuracy accuracy, LiveSkillNoteType liveSkillNoteType){

            // The five score-up checks must stay ahead of the plain accuracy checks, because the
            // plain branches ignore the note type and would also catch score-up notes. For
            // example, Great with ScoreUp returns ScoreUpGreat, while Great with any other note
            // type returns Great.
            if (accuracy == LiveTapAccuracy.Maxperfect && liveSkillNoteType == LiveSkillNoteType.ScoreUp) {
                return LiveScoreUpType.ScoreUpMaxperfect;
            } else if (accuracy == LiveTapAccuracy.Perfect && liveSkillNoteType == LiveSkillNoteType.ScoreUp){
                return LiveScoreUpType.ScoreUpPerfect;
            } else if (accuracy == LiveTapAccuracy.Great && liveSkillNoteType == LiveSkillNoteType.ScoreUp){
                return LiveScoreUpType.ScoreUpGreat;
            } else if (accuracy == LiveTapAccuracy.Ok && liveSkillNoteType == LiveSkillNoteType.ScoreUp){
                return LiveScoreUpType.ScoreUpOk;
            } else if (accuracy == LiveTapAccuracy.Miss && liveSkillNoteType == LiveSkillNoteType.ScoreUp){
                return LiveScoreUpType.ScoreUpMiss;
            } else if (accuracy == LiveTapAccuracy.Maxperfect){
                return LiveScoreUpType.Maxperfect;
            } else if (accuracy == LiveTapAccuracy.Perfect){
                return LiveScoreUpType.Perfect;
            } else if (accuracy == LiveTapAccuracy.Great){
                return LiveScoreUpType.Great;
            } else if (accuracy == LiveTapAccuracy.Ok){
                return LiveScoreUpType.Ok;
            } else if (accuracy == LiveTapAccuracy.Miss){
                return LiveScoreUpType.Miss;
            } else {
                // Reached only for an accuracy outside the five handled values, whatever the note
                // type.
                throw new Exception ();
            }
        }
    }
}
