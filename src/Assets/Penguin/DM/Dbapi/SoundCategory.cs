namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the categories of sound, each with its volume.</para>
    /// </summary>
    public enum SoundCategory
    {
        Music = 1,
        Se = 2,
        Vox = 3,
        LiveMusic = 4,
        LiveSe = 5,
        LiveTapSe = 6,
        LiveVox = 7,
    }
}
