/*
 * A UI element whose show and hide animations each return an ICompleter.
 */
using Penguin.AsyncRunner;

namespace Penguin.View.LiveResult
{
    public interface IUIAnimation
    {
        ICompleter PlayShowAnimation();

        ICompleter PlayHideAnimation();
    }
}
