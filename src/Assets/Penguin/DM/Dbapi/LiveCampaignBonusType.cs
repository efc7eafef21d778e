namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the bonus of a live campaign.</para>
    /// </summary>
    public enum LiveCampaignBonusType
    {
    }
}
