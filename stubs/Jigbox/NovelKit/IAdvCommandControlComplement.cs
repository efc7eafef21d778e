// Stands in for Jigbox.NovelKit.IAdvCommandControlComplement: a command that runs differently when the player
// skips ahead to the next click wait.
namespace Jigbox.NovelKit
{
    public interface IAdvCommandControlComplement
    {
        bool ExecuteByComplement(AdvMainEngine engine);
    }
}
