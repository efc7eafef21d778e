// The host's part: plays the device and starts the client (placeholder until the engine lands).
namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return 0;
        }
    }
}
