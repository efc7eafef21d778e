// The host program: `dotnet run --project stubs/Player -- [--server URL] [--scene NAME]`. It plays the device
// (see Device) and reads commands from standard input, one a line, until quit or the end of the input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string server = null;
            string scene = "Intro";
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
                else
                {
                    Console.Error.WriteLine("usage: Player [--server URL] [--scene NAME]");
                    return 64;
                }
            }
            Device device = new Device(Console.WriteLine);
            device.Configure(server);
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
