/*
 * A scroll cell that can be rebound to another IAdaptor and told to update itself.
 */
namespace Penguin.View.Common.Scroll
{
    public interface ICell
    {
        void RebindAdaptor(IAdaptor adaptor);

        void OnUpdateCell();
    }
}
