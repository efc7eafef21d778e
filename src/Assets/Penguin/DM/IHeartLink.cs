namespace Penguin.DM
{
    public interface IHeartLink
    {
        string IdolThumbnailPath { get; }
        string TotalPoint { get; }
        string NextPoint { get; }
    }
}
