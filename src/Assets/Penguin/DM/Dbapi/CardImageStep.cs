namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the image step of a card.</para>
    /// </summary>
    public enum CardImageStep
    {
        Step1 = 1,
        Step2 = 2,
    }
}
