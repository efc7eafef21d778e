// Stands in for Jigbox.NovelKit.IAdvCommandGraphicResource: a command naming the graphic it needs loaded first.
namespace Jigbox.NovelKit
{
    public interface IAdvCommandGraphicResource
    {
        string GraphicResource { get; }
    }
}
