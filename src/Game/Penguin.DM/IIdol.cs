namespace Penguin.DM
{
    /// <summary>
    /// アイドル一覧の1人 (サムネイル、名前、お気に入り、親愛度レベル、テーマカラー)
    /// </summary>
    public interface IIdol
    {
        DefaultIdolThumbnail DefaultIdolThumbnail { get; }

        string Name { get; }

        int IdolId { get; }

        bool IsFavorite { get; }

        int LoveLevel { get; }

        RGBA ThemeColor { get; }
    }
}
