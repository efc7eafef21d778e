/*
 * A Live2D event that carries a Time and is run by Excute with its EventManager and a run time.
 */
namespace Penguin.View.Live2D
{
    public interface IEvent
    {
        float Time { get; }

        void Excute( EventManager manager, float excuteTime );
    }
}
