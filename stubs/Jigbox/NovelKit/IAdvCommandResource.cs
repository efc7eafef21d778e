// Stands in for Jigbox.NovelKit.IAdvCommandResource: marks a command that needs resources loaded before the scenario runs.
namespace Jigbox.NovelKit
{
    public interface IAdvCommandResource
    {
    }
}
