using System;
using System.IO;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel;
using Xunit;

namespace Penguin.Tests
{
    // The master tables read the databases that the stand-in server builds from masterdata/.
    [Collection("Engine")]
    public class MasterTableTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "penguin-master-" + Guid.NewGuid().ToString("N"));

        public MasterTableTests()
        {
            new Server.MasterDataFiles(Server.MasterDataFiles.FindSqlDirectory(null), this.dir);
            Sqlite.Add(Sqlite.DefaultDbName, Path.Combine(this.dir, "master.db"));
            Sqlite.Add("master", Path.Combine(this.dir, "dictionary_ja_master.db"));
        }

        public void Dispose()
        {
            Sqlite.CloseAll();
            Directory.Delete(this.dir, true);
        }

        [Fact]
        public void SelectGivesEveryRowAndGetOfAMissingKeyIsNull()
        {
            var difficulties = LiveDifficultyMaster.Select("WHERE live_id = ? ORDER BY difficulty", 1).ToList();
            Assert.Equal(new[] { LiveDifficulty.Easy, LiveDifficulty.Normal, LiveDifficulty.Hard, LiveDifficulty.Pro },
                difficulties.Select(d => d.Difficulty));

            var map = LiveTapAccuracyMapMaster.Select("WHERE live_difficulty = ?", LiveDifficulty.Hard)
                .ToDictionary(m => m.Accuracy);
            Assert.Equal(5, map.Count);
            Assert.True(map[LiveTapAccuracy.Great].KeepCombo);
            Assert.False(map[LiveTapAccuracy.Miss].KeepCombo);

            Assert.Null(CardMaster.Get(9999));
            Assert.Null(Dic.GetText("master", "no_such_text"));
            Assert.Equal(IntPtr.Zero, Sqlite.GetDb("no_such_tag_in_the_mapping"));
        }
    }
}
