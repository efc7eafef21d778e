namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the error codes that the server answers with.</para>
    /// </summary>
    public enum ErrorCode
    {
    }
}
