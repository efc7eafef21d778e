/*
 * Declares a single refresh handler for cells, parallel to IClickEvent.
 */
namespace Penguin.View.Common.Scroll
{
    public interface IRefreshEvent
    {
        //更新時のハンドラー
        void OnRefreshCell();
    }
}
