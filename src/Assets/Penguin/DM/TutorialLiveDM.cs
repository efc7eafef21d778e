/*
 * Requests the next tutorial step, passes the response's user model to
 * UserModelDiffDM.UpdateUserModel, then notifies the caller; also builds a fixed sound cue.
 */
using System;
using SelmeVel;
using SelmeVel.Structure;
using SelmeVel.SVAPI;
using Penguin.DM.SelmeVelDM;
using Dbapi = Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public static class TutorialLiveDM
    {
        public static void FetchLiveResult(Action callback)
        {
            var tns = new TutorialNextStep();

            tns.Send((res) =>
            {
                UserModelDiffDM.UpdateUserModel(res.UserModel);

                // Called only after the model update, so the caller sees the updated state.
                callback();
            });
        }

        public static SoundCueInfo GetTitleCallVoiceCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0611");
        }
    }
}
