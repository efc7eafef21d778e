/*
 * Picks the Live2D outfit and voice motions for the user's favourite idol card on the story select
 * screen. Most calls pass the story select mode and the favourite card id from shared state on to
 * Live2DDM. The login voice is instead chosen here from the master table rows that match the idol
 * and their love level stage.
 */
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using SelmeVel;
using System.Linq;
namespace Penguin.DM {
    public static class StorySelectLive2DDM
    {
        public static Suit GetFavoriteSuit()
        {
            return Live2DDM.GetSuit(State.Inst.FavoriteIdolCardId);
        }

        public static VoiceMotion GetWaitingVoiceMotion()
        {
            return Live2DDM.GetWaitingVoiceMotion(Live2DDM.Mode.StorySelect, State.Inst.FavoriteIdolCardId);
        }

        public static VoiceMotion GetLoginVoiceMotion()
        {
            int favoriteIdolId = CardMaster.Get(State.Inst.FavoriteIdolCardId).IdolId;
            int loveLevelStage = IdolDM.GetIdolLoveLevelStage(favoriteIdolId);

            // Rows from every stage up to the idol's current stage are candidates, so a higher
            // stage unlocks more lines, and one of them is picked at random by index.
            VoiceMotionConditionIdolMaster.Row[] voiceMotionIdolList = VoiceMotionConditionIdolMaster.Select(
                "WHERE condition_type = ? AND idol_id = ? AND love_level_stage <= ?",
                VoiceMotionConditionType.StorySelect,
                favoriteIdolId,
                loveLevelStage
            ).ToArray();
            return VoiceMotion.SelmeVelCreate(voiceMotionIdolList[UIRandom.Range(voiceMotionIdolList.Length)].VoiceMotionId);
        }

        public static VoiceMotion GetTouchVoiceMotion(string[] partsNames)
        {
            return Live2DDM.GetTouchVoiceMotion(Live2DDM.Mode.StorySelect, State.Inst.FavoriteIdolCardId, partsNames, false);
        }

        public static VoiceMotion GetIdleVoiceMotion(float waitTime)
        {
            return Live2DDM.GetIdleVoiceMotion(Live2DDM.Mode.StorySelect, State.Inst.FavoriteIdolCardId, waitTime, false);
        }

        public static float GetNextIdleMototionWaitTime()
        {
            return Live2DDM.GetNextIdleMototionWaitTime(Live2DDM.Mode.StorySelect, State.Inst.FavoriteIdolCardId);
        }
    }

}
