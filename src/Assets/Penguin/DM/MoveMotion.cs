/*
 * Holds a move step with time and duration converted from milliseconds to seconds (for example 250
 * becomes 0.25) and a size stored unchanged.
 */
namespace Penguin.DM
{
    public class MoveMotion
    {
        public MoveMotion(int time, int duration, float size)
        {
            Time = time / 1000f;
            Duration = duration / 1000f;
            Size = size;
        }
        public string Path { get; private set; }
        public float Time { get; private set; }
        public float Duration { get; private set; }
        public float Size { get; private set; }
    }
}
