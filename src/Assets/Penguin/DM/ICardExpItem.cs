namespace Penguin.DM
{
    public interface ICardExpItem : IItem
    {
        int CardExpItemMasterId { get; }
        string ThumbnailAssetPath { get; }
        string Name { get; }
        int CardExp { get; }
        int FollowerSkillExp { get; }
        int? Amount { get; }
    }
}
