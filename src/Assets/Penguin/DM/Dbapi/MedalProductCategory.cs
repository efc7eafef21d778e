namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the category of a medal shop product.</para>
    /// </summary>
    public enum MedalProductCategory
    {
    }
}
