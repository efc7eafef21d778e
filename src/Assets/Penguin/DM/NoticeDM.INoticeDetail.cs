namespace Penguin.DM
{
    public static partial class NoticeDM
    {
        /// <summary>
        /// お知らせ詳細の一要素 (テキストまたはカード)
        /// </summary>
        public interface INoticeDetail
        {
        }
    }
}
