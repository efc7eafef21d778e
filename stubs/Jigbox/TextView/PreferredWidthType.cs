// Stands in for Jigbox.TextView.PreferredWidthType: which line a TextView's preferred width is measured on.
namespace Jigbox.TextView
{
    public enum PreferredWidthType
    {
        AllLogicalLine,
        FirstLine,
    }
}
