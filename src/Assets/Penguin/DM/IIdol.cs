namespace Penguin.DM
{
    public interface IIdol
    {
        int IdolId { get; }
        string Name { get; }
        bool IsFavorite { get; }
        RGBA ThemeColor { get; }
        DefaultIdolThumbnail DefaultIdolThumbnail { get; }
        int LoveLevel { get; }
    }
}
