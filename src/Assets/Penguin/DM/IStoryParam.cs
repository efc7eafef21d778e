namespace Penguin.DM
{
    public interface IStoryParam
    {
        string ScenarioPath { get; }
    }
}
