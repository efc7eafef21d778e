namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the categories of help.</para>
    /// </summary>
    public enum HelpCategory
    {
        TermsOfUse = 1,
        PrivacyPolicy = 2,
        ActOfSettlement = 3,
        LiveInfo = 4,
    }
}
