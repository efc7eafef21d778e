/*
 * Controls a Live2D display: reading and setting whether it is active, resetting its motion and
 * position, and reading a tutorial-wait flag.
 */
namespace Penguin.View
{
    public interface ILive2DEntryPoint
    {
        bool IsLive2DActive { get; }

        bool IsTutorialGuideWait { get; }

        void SetLive2DActive(bool active);

        void ResetLive2DMotion();

        void ResetLive2DPosition();
    }
}
