/*
 * Idol-screen Live2D helpers that all depend on the card id saved in State.Inst.Live2DCardId.
 * GetSuit stores that id, so it must run before the other getters, which read it through .Value.
 */
using System.Linq;
using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;


namespace Penguin.DM
{
    public static class IdolLive2DDM
    {
        public static Suit GetSuit(int cardId)
        {
            // 選択したカードをアイドル一覧とカード一覧で同期するために、
            // 選択したカードIDを保存しておく
            State.Inst.Live2DCardId = cardId;

            return Live2DDM.GetSuit(cardId);
        }

        public static VoiceMotion GetWaitingVoiceMotion()
        {
            return Live2DDM.GetWaitingVoiceMotion(
                Live2DDM.Mode.Idol, State.Inst.Live2DCardId.Value);
        }

        public static VoiceMotion GetLoginVoiceMotion()
        {
            // アイドルIDを取得
            var idolId = CardMaster.Get(State.Inst.Live2DCardId.Value).IdolId;

            // 親密度帯を取得
            var stage = IdolDM.GetIdolLoveLevelStage(idolId);

            // アイドル親密度に応じたログインボイスを抽選
            var voiceMotionConditionList =
                VoiceMotionConditionIdolMaster.Select(
                "WHERE condition_type = ? AND idol_id = ? AND love_level_stage <= ? ",
                        VoiceMotionConditionType.IdolTop, idolId, stage);
            // Every condition row at or below the current love level stage is eligible, so at
            // stage 2 the rows for stages up to 2 all compete. One row is picked by a random index
            // over the array.
            var rand = voiceMotionConditionList.ToArray();
            return VoiceMotion.SelmeVelCreate(rand[UIRandom.Range(rand.Length)].VoiceMotionId);
        }

        public static VoiceMotion GetTouchVoiceMotion(string[] partsNames)
        {
            return Live2DDM.GetTouchVoiceMotion(
                Live2DDM.Mode.Idol, State.Inst.Live2DCardId.Value,
                partsNames, false);
        }

        public static VoiceMotion GetSuitChangeVoiceMotion()
        {
            return Live2DDM.GetSuitChangeVoiceMotion(
                Live2DDM.Mode.Idol, State.Inst.Live2DCardId.Value);
        }
    }
}
