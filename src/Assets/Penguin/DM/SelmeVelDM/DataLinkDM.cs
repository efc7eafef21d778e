/*
 * Snapshots the current user's status into a new DataLinkUserData each time DeviceUserData is
 * read, so nothing is cached.
 */
using SelmeVel;
using static SelmeVel.Clock;
using SelmeVel.Structure;

namespace Penguin.DM.SelmeVelDM
{
    public static class DataLinkDM
    {
        public static DataLinkUserData DeviceUserData
        {
            get
            {
                // A null ID becomes -1, and the Apple and Google coin balances are added into one
                // value, so 3 and 2 give 5.
                return new DataLinkUserData(
                    UserKey.GetID() ?? -1,
                    State.Inst.UserModel.UserStatus.Name,
                    State.Inst.UserModel.UserStatus.Level,
                    Timestamp.Value,
                    State.Inst.UserModel.UserStatus.FreeSnsCoin,
                    State.Inst.UserModel.UserStatus.AppleSnsCoin + State.Inst.UserModel.UserStatus.GoogleSnsCoin
                );
            }
        }
    }
}
