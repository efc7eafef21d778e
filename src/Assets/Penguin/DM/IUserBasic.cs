namespace Penguin.DM
{
    public interface IUserBasic
    {
        int UserId { get; }
        string Name { get; }
        int Level { get; }
        string LastLogin { get; }
        CardThumbnailLite LeaderCardThumbnail { get; }
        string LeaderSkill { get; }
        bool IsFriend { get; }
        RGBA LeaderThemeColor { get; }
        int LeaderLoveLevel { get; }
    }
}
