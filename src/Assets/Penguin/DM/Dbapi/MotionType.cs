namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the parts a Live2D motion moves.</para>
    /// </summary>
    public enum MotionType
    {
        Body = 1,
        Face = 2,
        Eye = 3,
        Mouth = 4,
        Cheek = 5,
    }
}
