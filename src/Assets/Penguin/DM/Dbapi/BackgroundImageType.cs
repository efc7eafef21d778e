namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of background image.</para>
    /// </summary>
    public enum BackgroundImageType
    {
        Image = 1,
    }
}
