using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public interface ICardThumbnail
    {
        int CardId { get; }
        CardRarity Rarity { get; }
        LiveAttribute Attribute { get; }
        CardImage Image { get; }
    }
}
