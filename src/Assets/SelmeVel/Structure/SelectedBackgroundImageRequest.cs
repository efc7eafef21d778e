/*
 * Request payload pairing an idol ID with a background image ID; the constructor takes them in
 * that order, and both remain publicly settable.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// アイドルの背景画像を変更した時に送信するリクエスト
    /// </summary>
    public class SelectedBackgroundImageRequest : ISerializable
    {
        public SelectedBackgroundImageRequest(int idolId, int backgroundImageId)
        {
            IdolId = idolId;
            BackgroundImageId = backgroundImageId;
        }
        public int IdolId { get; set; }
        public int BackgroundImageId { get; set; }
    }
}
