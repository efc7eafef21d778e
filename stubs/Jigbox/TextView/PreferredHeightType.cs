// Stands in for Jigbox.TextView.PreferredHeightType: how many lines a TextView's preferred height counts.
namespace Jigbox.TextView
{
    public enum PreferredHeightType
    {
        AllLine,
        Visible,
    }
}
