// Stands in for the Avalon channel SDK's settings: the game's own channel id, sent when no channel SDK answers.
namespace Avalon
{
    public static class AvalonConfig
    {
        public static string GameChannel = "0";
    }
}
