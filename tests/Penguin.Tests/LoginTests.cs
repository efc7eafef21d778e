using System;
using System.IO;
using Penguin.DM.Dbapi;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// The login key exchange and the KC account login through DMHttpApi, over HTTP, against the stand-in
    /// server started in this process on a free 127.0.0.1 port.
    /// </summary>
    [Collection("Engine")]
    public class LoginTests : IDisposable
    {
        private readonly GameServer server;

        public LoginTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-login-test"));
            EngineHost.Reset();
            this.server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            this.server.Start();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("SERVER", this.server.Url);
            PlayerPrefs.SetString("STARTUP", ServerKeys.DefaultStartupKey);
            PlayerPrefs.SetString("RSA_PUBLIC_KEY", ServerKeys.PublicKey);
            SelmeVel.Config.Initialize();
            DMHttpApi.Logout();
        }

        public void Dispose()
        {
            DMHttpApi.Logout();
            this.server.Stop();
        }

        [Fact]
        public void NewUserLogsInThenLogsInAgainWithTheStoredKey()
        {
            var first = LogIn();
            Assert.NotNull(first);
            Assert.Equal(TutorialStep.BeforeEpisode, first.UserModel.UserStatus.TutorialStep);
            Assert.Equal(this.server.Api.User.UserId, UserKey.GetID());

            DMHttpApi.Logout();
            Assert.NotNull(LogIn());
            Assert.Equal(2, this.server.Api.User.AuthCount);

            // the session key of the second login signs the next call
            FetchHomeInfoResponse home = null;
            new SelmeVel.SVAPI.FetchHomeInfo().Send(new FetchHomeInfoRequest(0, null, 0), res => home = res);
            RunUntil(() => home != null);
            Assert.Equal(1, home.PresentCount); // the day's login bonus
        }

        [Fact]
        public void AWrongAuthCountTakesTheServersCountAndRetriesOnce()
        {
            Assert.NotNull(LogIn());
            DMHttpApi.Logout();
            UserKey.SetAuthCount(7);

            Assert.NotNull(LogIn());
            Assert.Equal(2, this.server.Api.User.AuthCount);
        }

        [Fact]
        public void ARequestWithAWrongSignatureIsRefusedAndCreatesNoUser()
        {
            PlayerPrefs.SetString("STARTUP", "not-the-startup-key");
            SelmeVel.Config.Initialize();
            LoginResponse response = null;
            DMHttpApi.Login(res => response = res);

            // the refusal ends the guarded call through DMHttpApi's reboot path (at once when the server answers
            // before the worker's first step)
            RunUntil(() => !DMHttpApi.IsGuarded);
            Assert.Null(response);
            Assert.False(UserKey.HasCreatedUser);
            Assert.Null(this.server.Api.User);
        }

        [Fact]
        public void AKcAccountLogsInAndAWrongPasswordFails()
        {
            string token = null;
            KcAccount.Register("penguin_fan", "secret-1", KcAccountType.Normal, res => token = res.UserToken, message => { });
            RunUntil(() => token != null);

            string failure = null;
            KcAccount.Login("penguin_fan", "wrong-pass", res => { }, message => failure = message ?? string.Empty);
            RunUntil(() => failure != null);

            LoginResponse response = null;
            KcAccount.Login("penguin_fan", "secret-1", res =>
            {
                UserKey.SetThirdInfo(ThirdPlatformType.Ralnenex, res.UserToken, null);
                DMHttpApi.ThirdLogin(ThirdPlatformType.Ralnenex, StartupRequestBuilder.GetDeviceUDID(), () => DMHttpApi.Login(r => response = r));
            }, message => { });
            RunUntil(() => response != null);
            Assert.Equal("penguin_fan", this.server.Api.Users[UserKey.GetID().Value].KcUserName);
        }

        private static LoginResponse LogIn()
        {
            LoginResponse response = null;
            DMHttpApi.Login(res => response = res);
            RunUntil(() => response != null);
            return response;
        }

        private static void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 500 && !done(); i++)
            {
                EngineHost.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done(), "no answer within 500 frames");
        }
    }
}
