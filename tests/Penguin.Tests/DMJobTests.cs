using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jackpot;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.View.Common;
using SelmeVel;
using SelmeVel.Structure;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// The DM side of the jobs: a logged-in user (master data downloaded, State set from Login) calls the DMs,
    /// which send their rules over HTTP to the stand-in server started in this process and merge the answers
    /// into State.Inst.UserModel through UserModelDiffDM.
    /// </summary>
    [Collection("Engine")]
    public class DMJobTests : IDisposable, IObservable
    {
        private readonly GameServer server;
        private readonly List<ObserveType> notified = new List<ObserveType>();

        public DMJobTests()
        {
            Environment.SetEnvironmentVariable("PENGUIN_DATA", Path.Combine(Path.GetTempPath(), "penguin-dm-test"));
            EngineHost.Reset();
            MainThreadDispatcher.Initialize();
            this.server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);
            this.server.Start();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("SERVER", this.server.Url);
            PlayerPrefs.SetString("STARTUP", ServerKeys.DefaultStartupKey);
            PlayerPrefs.SetString("RSA_PUBLIC_KEY", ServerKeys.PublicKey);
            SelmeVel.Config.Initialize();
            ServerConfig.ServerMasterDataEndpoint = this.server.Url;
            DMHttpApi.Logout();

            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            RunUntil(() => updated);
            // the title's download step takes the new asset database in
            var commit = MasterData.UpdateAssetDb(true);
            if (commit != null)
            {
                commit();
            }
            LoginResponse login = null;
            DMHttpApi.Login(res => login = res);
            RunUntil(() => login != null);
            State.Set(new StateObject(login));
            ViewObserver.Instance.Register(this);
        }

        public Dictionary<ObserveType, Action<bool?>> OnNotified
        {
            get
            {
                return new Dictionary<ObserveType, Action<bool?>> {
                    { ObserveType.SnsCoin, b => this.notified.Add(ObserveType.SnsCoin) },
                    { ObserveType.UserLevel, b => this.notified.Add(ObserveType.UserLevel) },
                };
            }
        }

        public void Dispose()
        {
            DMHttpApi.Logout();
            Sqlite.CloseAll();
            this.server.Stop();
        }

        [Fact]
        public void TheDiffAddsChangesAndDeletesEntriesAndNotifiesTheChangedStatus()
        {
            var model = State.Inst.UserModel;
            model.UserCardById[1] = new UserCard { Id = 1, CardMasterId = 1001, Level = 1 };
            model.UserCardById[2] = new UserCard { Id = 2, CardMasterId = 1002, Level = 1 };
            var diff = new UserModel(model);
            foreach (var map in new System.Collections.IDictionary[] { diff.UserCardById, diff.UserCardUniqueByCardId, diff.UserIdolByIdolId,
                diff.UserIdolFriendshipById, diff.UserStoryMainPartById, diff.UserStorySideById, diff.UserStoryEventMarathonById,
                diff.UserLiveDifficultyPermanentById, diff.UserLiveDifficultyCampaignById, diff.UserLiveDifficultyEventMarathonById,
                diff.UserBackgroundImageById, diff.UserEventMarathonById, diff.UserMissionByMission })
            {
                map.Clear();
            }
            diff.UserContentUnlockItemById = new Dictionary<int, UserContentUnlockItem>();
            diff.UserCardExpItemById = new Dictionary<int, UserCardExpItem>();
            diff.UserDeckById = new Dictionary<int, UserDeck>();
            diff.UserGachaPointById = new Dictionary<int, UserGachaPoint>();
            diff.UserMedalByType = new Dictionary<Penguin.DM.Dbapi.MedalType, UserMedal>();
            diff.UserCardById[1] = new UserCard { Id = 1, CardMasterId = 1001, Level = 3 };
            diff.UserCardById[2] = null;
            diff.UserCardById[3] = new UserCard { Id = 3, CardMasterId = 2001, Level = 1 };
            diff.UserStatus.FreeSnsCoin += 100;

            UserModelDiffDM.UpdateUserModel(diff);

            // the new user's cards 4-11 stay as they were
            Assert.Equal(new[] { 1, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, UserDM.UserCardById.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(3, UserDM.UserCardById[1].Level);
            Assert.Equal(100, UserDM.FreeSnsCoin);
            Assert.Equal(new[] { ObserveType.SnsCoin }, this.notified.ToArray());
        }

        [Fact]
        public void HomeInfoSetsTheHomeState()
        {
            State.Inst.HomeState = null;
            var done = false;
            HomeDM.FetchHomeInfo(() => done = true);
            RunUntil(() => done);
            Assert.Equal(1, State.Inst.HomeState.PresentCount); // the day's login bonus
        }

        [Fact]
        public void ATenDrawTakesItsCostAndGivesTenCards()
        {
            this.server.Api.User.Status["free_sns_coin"] = 600L;
            var group = FetchGachaGroup();
            List<GachaResultDM.GachaResultCard> cards = null;
            GachaTopDM.Draw(group, group.GachaList.Single(g => g.DrawCount == 10), null, (g, gacha, result) => cards = result, (title, message) => { });
            RunUntil(() => cards != null);

            Assert.Equal(10, cards.Count);
            Assert.Equal(21, UserDM.UserCardById.Count);
            Assert.Equal(100, UserDM.FreeSnsCoin);
        }

        [Fact]
        public void ADrawWithoutTheCoinFailsAndChangesNothing()
        {
            var group = FetchGachaGroup();
            var failed = false;
            string failedTitle = null;
            var drawn = false;
            GachaTopDM.Draw(group, group.GachaList.Single(g => g.DrawCount == 1), null, (g, gacha, result) => drawn = true, (title, message) => { failedTitle = title; failed = true; });
            RunUntil(() => failed);

            Assert.Equal("Cannot draw", failedTitle);
            Assert.False(drawn);
            Assert.Equal(11, UserDM.UserCardById.Count);
        }

        [Fact]
        public void ALevelUpConsumesTheCardsAndRaisesTheBaseCard()
        {
            // the new user's cards 1 and 2
            var done = false;
            CardLevelupDM.LevelUp(1, new List<int> { 2 }, new List<ICardExpItem>(), (se, isLevelUp, isSkillLevelUp, reward) => done = true);
            RunUntil(() => done);

            Assert.False(UserDM.UserCardById.ContainsKey(2));
            Assert.Equal(10, UserDM.UserCardById.Count);
            Assert.True(UserDM.UserCardById[1].Level > 1);
        }

        [Fact]
        public void UnlockingAnEpisodeSpendsItsKeysAndOpensIt()
        {
            this.server.Api.User.Status["story_main_point"] = 1L;
            State.Inst.UserModel.UserStatus.StoryMainPoint = 1;
            var part = StorySelectMainDM.GetMainStoryChapterList().SelectMany(c => c.MainStoryParts).First(p => p.ChapterNo == 1);
            var episode = StorySelectMainDM.GetMainStoryEpisodeList(part).Single(e => e.UnlockKeyCount == 1);
            var done = false;
            StorySelectMainDM.UnlockMainStoryEpisode(episode, () => done = true, () => { });
            RunUntil(() => done);

            Assert.Equal(0, UserDM.StoryMainPoint);
            Assert.Equal(episode.EpisodeNo, UserDM.UserStoryMainPartById.Values.Single().NewEpisodeNo);
        }

        [Fact]
        public void TheShopListsTheProductsOfACategory()
        {
            List<ShopDM.ShopProduct> products = null;
            ShopDM.GetProductList(Penguin.DM.Dbapi.ProductCategory.LivePoint, list => products = list, error => { }, () => { });
            RunUntil(() => products != null);

            Assert.Single(products);
        }

        [Fact]
        public void ALiveSpendsItsLivePointsAndItsFinishRecordsTheClear()
        {
            this.server.Api.User.Status["free_sns_coin"] = 500L;
            this.server.Api.User.Status["tutorial_end_at"] = 1L;
            State.Inst.UserModel.UserStatus.TutorialEndAt = 1L;
            var group = FetchGachaGroup();
            var drawn = false;
            GachaTopDM.Draw(group, group.GachaList.Single(g => g.DrawCount == 10), null, (g, gacha, result) => drawn = true, (title, message) => { });
            RunUntil(() => drawn);
            var live = new LiveSelectDM.UserLive(Penguin.DM.Dbapi.LiveMaster.Get(1), Penguin.DM.Dbapi.LiveCategory.Permanent);
            var identifer = LiveSelectDM.ToLiveIdentifer(live, Penguin.DM.Dbapi.LiveCategory.Permanent, live.Difficulties.Keys.Min());
            var consume = LiveDeckSelectDM.GetSelectLivePointList(identifer)[0];
            var before = UserDM.GetLivePoint().LivePoint;
            var started = false;
            LiveDeckSelectDM.LiveStart(identifer, null, LiveDeckSelectDM.GetDeckMode(), LiveDeckSelectDM.GetRecommendDeck(identifer), consume, false,
                () => started = true, message => { }, message => { });
            RunUntil(() => started);
            var finished = false;
            LiveLogicDM.FetchResult(() => finished = true);
            RunUntil(() => finished);

            Assert.Equal(before - consume, UserDM.GetLivePoint().LivePoint);
            Assert.Equal(1, UserDM.UserLiveDifficultyById[Penguin.DM.Dbapi.LiveDifficultyMaster.Get(1, identifer.Difficulty).Id].ClearCount);
        }

        private static Penguin.DM.GachaGroup FetchGachaGroup()
        {
            var fetched = false;
            GachaTopDM.FetchGachaList(() => fetched = true, () => { });
            RunUntil(() => fetched);
            return GachaTopDM.GetGachaList().Single();
        }

        private static void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 2000 && !done(); i++)
            {
                EngineHost.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            Assert.True(done(), "no answer within 2000 frames");
        }
    }
}
