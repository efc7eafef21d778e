// Stands in for Jigbox.TextView.TextAlign: the horizontal alignment of a TextView's lines.
namespace Jigbox.TextView
{
    public enum TextAlign
    {
        Left,
        Center,
        Right,
    }
}
