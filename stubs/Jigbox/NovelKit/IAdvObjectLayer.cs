// Stands in for Jigbox.NovelKit.IAdvObjectLayer: a scenario object drawn on a render layer of its own.
namespace Jigbox.NovelKit
{
    public interface IAdvObjectLayer
    {
        int Layer { get; set; }
    }
}
