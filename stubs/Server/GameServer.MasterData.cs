// Stand-in server: its master data. The SQL under masterdata/ is built into SQLite files when the server
// starts; every answer carries their master version, and GET /static/{mv}/{name} serves the metadata file
// and the databases (MasterDataFiles).
using System.IO;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>The master data built from masterdata/ (or the directory in PENGUIN_MASTERDATA).</summary>
        public static readonly MasterDataFiles MasterData = new MasterDataFiles(
            MasterDataFiles.FindSqlDirectory(System.Environment.GetEnvironmentVariable("PENGUIN_MASTERDATA")),
            Path.Combine(Path.GetTempPath(), "penguin-server-masterdata-" + System.Diagnostics.Process.GetCurrentProcess().Id));

        static GameServer()
        {
            MasterVersion = MasterData.Version;
        }

        partial void ServeStatic(string masterVersion, string name, ref byte[] file)
        {
            file = MasterData.Get(masterVersion, name);
        }
    }
}
