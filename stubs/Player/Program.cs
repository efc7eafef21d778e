// The host program: `dotnet run --project stubs/Player -- [--server URL] [--scene NAME] [--asset-bundles]`. It plays the
// device (see Device) and reads commands from standard input, one a line, until quit or the end of the input. With
// --asset-bundles the device's ENABLE_ASSET_BUNDLE setting is on: the client downloads the asset packs.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null;
            string scene = "Intro";
            bool assetBundles = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length)
                {
                    server = args[++i];
                }
                else if (args[i] == "--scene" && i + 1 < args.Length)
                {
                    scene = args[++i];
                }
                else if (args[i] == "--asset-bundles")
                {
                    assetBundles = true;
                }
                else
                {
                    Console.Error.WriteLine("usage: Player [--server URL] [--scene NAME] [--asset-bundles]");
                    return 64;
                }
            }
            Device device = new Device(Console.WriteLine);
            device.Configure(server);
            if (assetBundles)
            {
                UnityEngine.PlayerPrefs.SetInt("ENABLE_ASSET_BUNDLE", 1);
                UnityEngine.PlayerPrefs.Save();
            }
            if (!device.Start(scene))
            {
                return 2;
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!device.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
