/*
 * Debug data access for Live2D that reads idols, suits, voice motions and the move-back motion
 * from the master tables. The selected suit lives in State.Inst.DebugState.MoeSuit. GetSuit fills
 * it lazily and ChangeSuit overwrites it, so one of them must run before the methods that read its
 * IdolId.
 */
using SelmeVel;
using Penguin.DM.Dbapi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM
{
    public static class Live2DDebugDM
    {
        public static Idol GetFavoriteIdol()
        {
            return IdolTopDM.GetFavoriteIdol();
        }

        public static Suit GetSuit()
        {
            // The home screen's suit is used only on the first call; after that the stored debug
            // suit is returned, including any set by ChangeSuit.
            if (State.Inst.DebugState.MoeSuit == null)
            {
                State.Inst.DebugState.MoeSuit = HomeLive2DDM.GetSuit();
            }
            return State.Inst.DebugState.MoeSuit;
        }

        public static IEnumerable<Idol> GetAllIdols()
        {
            // Idols with no thumbnail_sort are treated as 9999, so sort values 1, null, 3 come out
            // as 1, 3, null.
            return IdolMaster.Select("WHERE opened = 1 ORDER BY COALESCE(thumbnail_sort, 9999) ASC", new object[] { })
                    .Select(m => new Idol(m));
        }

        public static IEnumerable<Suit> GetAllSuits(Idol idol)
        {
            return SuitMaster.Select("WHERE idol_id = ?", new object[] { idol.IdolId })
                    .Select(m=> new Suit(m.Id));
        }

        public static IEnumerable<VoiceMotion> GetFavoriteIdolAllVoiceMotions()
        {
            return VoiceMotionMaster.Select("WHERE idol_id = ?", new object[] { GetFavoriteIdol().IdolId })
                .Select(m => VoiceMotion.CreateMock(m.Id));
        }

        public static void ChangeSuit(Idol idol, Suit suit, Action callback)
        {
            State.Inst.DebugState.MoeSuit = suit;
            // The callback runs only after the new suit is stored, so it sees the change.
            callback();
        }

        public static VoiceMotion GetWaitingVoiceMotion()
        {
            // A null MoeSuit makes this throw.
            string waitingVoiceMotionId = IdolMaster.Get(State.Inst.DebugState.MoeSuit.IdolId).WaitingVoiceMotionId;
            return VoiceMotion.SelmeVelCreate(waitingVoiceMotionId);
        }

        /**
            * 移動時モーション取得
            * @return 移動時モーション情報
            */
        public static Motion GetMovingBackMotion()
        {
            int idolId = State.Inst.DebugState.MoeSuit.IdolId;
            MoveBackMotionMaster.Row masterRow = MoveBackMotionMaster.Get(idolId);
            // A single non-looping body motion with no fade.
            return new Motion(
                    order: 1,
                    timeMs: 0,　// ループなし
                    fadetimeMs: 0, // ループなし
                    path: masterRow.MotionPath,
                    isloop: false,
                    isFitPrevious: false,
                    type: MotionType.Body
            );
        }

        public static void UpdateVoiceMotionId(VoiceMotion voiceMotion)
        {
            State.Inst.ChosenVoiceMotionId = voiceMotion.Id;
        }
    }
}
