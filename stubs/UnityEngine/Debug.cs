// Stand-in for Unity's Debug (placeholder until the engine stand-in lands).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }
}
