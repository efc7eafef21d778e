/*
 * Card thumbnail patterns with implicit values, from Default at 0 to Consume at 6.
 */
namespace Penguin.View.Common.Card
{
    public enum CardThumbnailPattern
    {
        Default,
        Basic,
        Deck,
        ContentBoardSelect,
        SideStory,
        DeckEdit,
        Consume
    }
}
