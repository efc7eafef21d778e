using System;
using Penguin.DM;
using Player;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// A user past the tutorial, as the scene tests start one: the device boots Intro -> Title, the user closes
    /// the title's start-new-or-recover question and logs in as DMJobTests does; the server's user is put past the
    /// tutorial (the idol 1 the favourite), given the cards and the change asked for, and logged in again.
    /// </summary>
    internal static class PastTheTutorial
    {
        internal static void LogIn(Device device, GameServer server, Action<Func<bool>> runUntil, long[] cardMasterIds, Action<UserModelDiff> change)
        {
            Assert.True(device.Start("Intro"));
            Penguin.View.Title.UserDataRecoverySelectDialog select = null;
            runUntil(() => (select = UnityEngine.Object.FindObjectOfType<Penguin.View.Title.UserDataRecoverySelectDialog>()) != null);
            var dialog = select.GetComponentInParent<Penguin.View.Common.Dialog.CommonDialog>();
            runUntil(() => dialog.transform.localScale == Vector3.one);
            device.Tap(PathOf(dialog.transform.Find("CloseButton")));
            runUntil(() => dialog == null);
            ServerConfig.ServerMasterDataEndpoint = server.Url;
            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            runUntil(() => updated);
            var commit = MasterData.UpdateAssetDb(true);
            if (commit != null)
            {
                commit();
            }
            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            runUntil(() => login != null);

            var user = server.Api.User;
            user.Status["favorite_idol_id"] = 1L;
            user.Status["tutorial_step"] = 4L;
            user.Status["tutorial_end_at"] = 1L;
            var diff = new UserModelDiff(user);
            foreach (var id in cardMasterIds)
            {
                CardHandlers.GiveCard(diff, id);
            }
            if (change != null)
            {
                change(diff);
            }
            login = null;
            DMHttpApi.Login(res => login = res);
            runUntil(() => login != null);
            State.Set(new StateObject(login));
            runUntil(() => !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
        }

        internal static string PathOf(Transform t)
        {
            return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
