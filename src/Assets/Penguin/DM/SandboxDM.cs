/*
 * Exposes the current user's id and name by reading them from UserDM on each access, without
 * storing copies.
 */
using UnityEngine;
using SelmeVel;
using SelmeVel.Structure;
using SelmeVel.SVAPI;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
    public static class SandboxDM {
        public static int UserId {
            get {
                return UserDM.UserId;
            }
        }

        public static string Name {
            get {
                return UserDM.Name;
            }
        }
    }
}
