// Stands in for Jigbox.TextView.IInlineImageReceiver: takes the image an IInlineImageProvider loaded for a tag.
using UnityEngine;

namespace Jigbox.TextView
{
    public interface IInlineImageReceiver
    {
        void Send(string identifier, Sprite sprite);

        void Send(string identifier, Texture texture);

        void SendError(string identifier, string errorMessage);
    }
}
