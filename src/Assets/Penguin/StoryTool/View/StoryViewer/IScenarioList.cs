/*
 * Declares a scenario list's actions: a Back returning bool, binding a Memory, and reloading.
 */
using Jackpot;

namespace Penguin.StoryTool.View.StoryViewer
{
    public interface IScenarioList
    {
        bool Back();

        void BindSubSceneParam(Memory memory);

        void Reload();
    }
}
