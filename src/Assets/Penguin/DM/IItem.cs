namespace Penguin.DM
{
    public interface IItem
    {
        int? Amount { get; }
        string Name { get; }
        string ThumbnailAssetPath { get; }
        string ThumbnailBackgroundAssetPath { get; }
    }
}
