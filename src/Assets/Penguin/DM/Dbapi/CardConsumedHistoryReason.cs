namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: why a card was consumed.</para>
    /// </summary>
    public enum CardConsumedHistoryReason
    {
        CardLevelUp = 1,
        CardGradeup = 2,
        CardExchangeForMedal = 3,
    }
}
