using System;
using System.IO;
using System.Security.Cryptography;
using Jackpot;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using SelmeVel;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    // The client finds a new master version, downloads the metadata and the databases from the stand-in
    // server through MasterData and Downloader, and reads them.
    [Collection("Engine")]
    public class MasterDataDownloadTests : IDisposable
    {
        private readonly GameServer server = new GameServer(GameServer.FreePort(), ServerKeys.DefaultStartupKey);

        public MasterDataDownloadTests()
        {
            EngineHost.Reset();
            MainThreadDispatcher.Initialize();
            this.server.Start();
            ServerConfig.ServerMasterDataEndpoint = this.server.Url;
            MasterData.Clear();
            MasterData.Reset();
            foreach (var path in Directory.GetFiles(PathResolver.ResolveFullPath(string.Empty)))
            {
                var name = Path.GetFileName(path);
                if (name.StartsWith("masterdata_a_") || name.StartsWith("master.db") || name.StartsWith("dictionary_") || name.StartsWith("asset_"))
                {
                    File.Delete(path);
                }
            }
        }

        public void Dispose()
        {
            Downloader.AbortDownloader();
            Sqlite.CloseAll();
            this.server.Stop();
        }

        private static void RunUntil(Func<bool> done)
        {
            for (var i = 0; i < 2000 && !done(); i++)
            {
                EngineHost.RunFrame();
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void NewMasterVersionIsDownloadedAndQueried()
        {
            var updated = false;
            MasterData.Update(GameServer.MasterVersion, () => updated = true);
            RunUntil(() => updated);

            Assert.True(updated);
            Assert.Equal(GameServer.MasterVersion, MasterData.MasterVersion);
            Assert.Equal("ja", MasterData.LanguageCode);
            Assert.Equal("First Step", LiveMaster.Get(1).Name);
            Assert.Equal("Rin Akane", IdolMaster.Get(2).Name);
            Assert.Equal(new[] { "main" }, AssetMasterData.GetAllPackKeys());
            Assert.Equal("1", AssetMasterData.GetPackageVersion("main"));
        }

        [Fact]
        public void DamagedFileFailsItsSha1Check()
        {
            var url = this.server.Url + "/static/" + GameServer.MasterVersion + "/master.db";
            var expected = GameServer.MasterData.Get(GameServer.MasterVersion, "master.db");
            var digest = SHA1.Create().ComputeHash(expected);
            digest[0] ^= 0xff;
            var finished = false;
            var retried = false;
            Downloader.Run(new[] { url }, new[] { "damaged.db" }, new[] { digest }, new long[] { expected.Length },
                () => finished = true, retry => retried = true);
            RunUntil(() => retried || finished);

            Assert.True(retried);
            Assert.False(finished);
            Assert.False(File.Exists(PathResolver.ResolveFullPath("damaged.db")));
        }
    }
}
