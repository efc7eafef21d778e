using System.Collections.Generic;
using System.Linq;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Friend;
using Server;
using UnityEngine;
using Xunit;
using static Penguin.Tests.PastTheTutorial;

namespace Penguin.Tests
{
    /// <summary>
    /// Friends: a user past the tutorial goes Home and opens the friend dialog from the sub-menu; the other users are
    /// ones the server made, past the tutorial, who act through the server's own paths.
    /// </summary>
    [Collection("Engine")]
    public class FriendTests : EngineTest
    {
        public FriendTests()
            : base("penguin-friend-test")
        {
        }

        [Fact]
        public void AUserFoundByIdAndByNameIsAppliedToAndTheApplicationCancelled()
        {
            var me = LogInHome();
            var rival = Other("Rival");
            var dialog = OpenTheFriendDialog();

            // the search tab: the rival's id finds the rival
            Tap(dialog, "TabGroup/SearchTab");
            this.device.Type(PathOf(dialog.transform.Find("SearchTab/UserIdInputField")), rival.UserId.ToString("000000000"));
            Tap(dialog, "SearchTab/SearchByUserIdButton");
            Assert.Equal("Rival", NameOf(RunUntilFound<FriendItem>()));

            // a part of the name finds the rival too, and its button applies
            Tap(dialog, "TabGroup/FriendListTab");
            Tap(dialog, "TabGroup/SearchTab");
            RunUntil(() => Object.FindObjectOfType<FriendItem>() == null);
            this.device.Type(PathOf(dialog.transform.Find("SearchTab/UserNameInputField")), "Riv");
            Tap(dialog, "SearchTab/SearchByUserNameButton");
            Tap(RunUntilFound<FriendItem>(), "UserBasic(Clone)/UniqueButton");
            Answer("YesButton");
            RunUntil(() => me.FriendApplications.Contains(rival.UserId));
            Answer("YesButton");

            // the sent tab lists the application, and its button cancels it
            Tap(dialog, "TabGroup/SentTab");
            Tap(RunUntilFound<FriendItem>(), "UserBasic(Clone)/UniqueButton");
            Answer("YesButton");
            RunUntil(() => me.FriendApplications.Count == 0);
            Answer("YesButton");
            RunUntil(() => Object.FindObjectOfType<FriendItem>() == null);
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void AnApplicationIsApprovedTheRestRefusedAndTheFriendRemoved()
        {
            UserState fan = null, another = null;
            var me = LogInHome(user =>
            {
                fan = Other("Fan");
                another = Other("Another");
                As(fan, "/friend/apply", "user_id", user.UserId);
                As(another, "/friend/apply", "user_id", user.UserId);
            });
            var subMenu = Object.FindObjectOfType<Penguin.View.Home.SubMenu>();
            Assert.Equal("2", subMenu.GetComponentsInChildren<Penguin.Extends.LocalizedText>(true).First(t => t.name == "FriendApprovalCount").text);
            var dialog = OpenTheFriendDialog();
            Assert.Equal("2", dialog.transform.Find("ReceivedFriendRequestCountLabelFrame/ReceivedFriendRequestCountLabel").GetComponent<Penguin.Extends.LocalizedText>().text);

            // the received tab lists both applications; the fan's button approves the fan's
            Tap(dialog, "TabGroup/ReceivedTab");
            RunUntil(() => Object.FindObjectsOfType<FriendItem>().Length == 2);
            Tap(Object.FindObjectsOfType<FriendItem>().Single(c => NameOf(c) == "Fan"), "UserBasic(Clone)/UniqueButton");
            Answer("YesButton");
            RunUntil(() => me.Friends.Contains(fan.UserId) && fan.Friends.Contains(me.UserId));
            Answer("YesButton");

            // refuse all refuses the other one
            Tap(dialog, "RefuseAllButton");
            Answer("YesButton");
            RunUntil(() => another.FriendApplications.Count == 0 && Object.FindObjectOfType<FriendItem>() == null);

            // the friends tab lists the fan, whose button removes the friend
            Tap(dialog, "TabGroup/FriendListTab");
            var friend = RunUntilFound<FriendItem>();
            Assert.Equal("Fan", NameOf(friend));
            Assert.Equal("1/30", dialog.transform.Find("FriendCountLabelFrame/FriendCountLabel").GetComponent<Penguin.Extends.LocalizedText>().text);
            Tap(friend, "UserBasic(Clone)/UniqueButton");
            Answer("YesButton");
            RunUntil(() => me.Friends.Count == 0 && fan.Friends.Count == 0);
            Answer("YesButton");
            Assert.DoesNotContain(this.lines, l => l.StartsWith("Exception"));
        }

        /// <summary>Logs a user past the tutorial in (its pick of an idol gave its main deck; the others made meanwhile) and goes Home.</summary>
        private UserState LogInHome(System.Action<UserState> others = null)
        {
            LogIn(this.device, this.server, RunUntil, new long[0], diff => As(this.server.Api.User, "/tutorial/setInitialFavoriteIdol", "idol_id", 1));
            var me = this.server.Api.User;
            if (others != null)
            {
                others(me);
            }
            Penguin.View.Transition.LoadScene(Penguin.SceneInfo.Home);
            RunUntilShown<Penguin.View.Home.Home>();
            return me;
        }

        /// <summary>Another user, made by the server and past the tutorial's pick of an idol, with a name, who played just now.</summary>
        private UserState Other(string name)
        {
            var other = this.server.Api.NewUser();
            As(other, "/tutorial/setInitialFavoriteIdol", "idol_id", 1);
            other.Status["name"] = name;
            other.LastPlayedAt = JobHandlers.Now();
            return other;
        }

        /// <summary>A call of another user's on the server.</summary>
        private void As(UserState user, string path, string key, long id)
        {
            var caller = this.server.Api.User;
            this.server.Api.User = user;
            this.server.Api.Handle(path, new Dictionary<string, object> { { key, id } });
            this.server.Api.User = caller;
        }

        private FriendDialogItem OpenTheFriendDialog()
        {
            Tap(Object.FindObjectOfType<Penguin.View.Home.SubMenu>().transform, "FriendButton");
            var dialog = RunUntilFound<FriendDialogItem>();
            var frame = dialog.GetComponentInParent<CommonDialog>();
            RunUntil(() => frame.transform.localScale == Vector3.one);
            return dialog;
        }

        /// <summary>Taps the button of the message dialog on top, once it has opened, and waits until it has closed.</summary>
        private void Answer(string button)
        {
            MessageDialogItem message = null;
            RunUntil(() => (message = Object.FindObjectsOfType<MessageDialogItem>().LastOrDefault()) != null
                && message.GetComponentInParent<CommonDialog>().transform.localScale == Vector3.one);
            var frame = message.GetComponentInParent<CommonDialog>();
            Tap(frame.transform, button);
            RunUntil(() => frame == null);
        }

        private void Tap(Component parent, string path)
        {
            this.device.Tap(PathOf(parent.transform.Find(path)));
            this.device.Execute("frames 2");
        }

        private static string NameOf(FriendItem cell)
        {
            return cell.transform.Find("UserBasic(Clone)/UserNameFrame/UserName").GetComponent<Penguin.Extends.LocalizedText>().text;
        }
    }
}
