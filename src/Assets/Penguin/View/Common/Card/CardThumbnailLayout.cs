/*
 * Bit flags for card thumbnail elements; each has its own bit, so Rarity | Level gives 5.
 */
using System;

namespace Penguin.View.Common.Card
{
    [Flags]
    public enum CardThumbnailLayout
    {
        Rarity = 1 << 0,
        Attribute = 1 << 1,
        Level = 1 << 2,
        Rank = 1 << 3,
        Lock = 1 << 4,
        Deck = 1 << 5,
        CompareArrow = 1 << 6,
    }
}
