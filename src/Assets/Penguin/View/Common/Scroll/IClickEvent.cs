/*
 * Click handler for cells; cells without it register clicks through IAdaptor.UpdateCellClickEvent.
 */
namespace Penguin.View.Common.Scroll
{
    public interface IClickEvent
    {
        //クリック時のハンドラー
        void OnClickCell();
    }
}
