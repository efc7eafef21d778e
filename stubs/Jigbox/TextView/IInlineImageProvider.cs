// Stands in for Jigbox.TextView.IInlineImageProvider: loads the images named by a TextView's inline image tags.
namespace Jigbox.TextView
{
    public interface IInlineImageProvider
    {
        void Request(string identifier, IInlineImageReceiver receiver);

        void Cancel(string identifier, IInlineImageReceiver receiver);
    }
}
