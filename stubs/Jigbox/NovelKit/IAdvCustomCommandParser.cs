// Stands in for Jigbox.NovelKit.IAdvCustomCommandParser: turns a parsed command into the project's own command.
namespace Jigbox.NovelKit
{
    public interface IAdvCustomCommandParser
    {
        AdvCommandBase Parse(AdvCommandBase commandBase);
    }
}
