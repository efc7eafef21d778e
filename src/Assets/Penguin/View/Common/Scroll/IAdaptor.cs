/*
 * Describes the item adaptor bound to a scroll cell: its index across all data, and setters for
 * its click and refresh callbacks.
 */
using System;

namespace Penguin.View.Common.Scroll
{
    public interface IAdaptor
    {
        //全データを通してのindex番号
        int Index { get; }

        //IClickEventを使っていない場合利用する
        //ICellクラスからのみ売ることを推奨
        void UpdateCellClickEvent(Action onClick);

        void UpdateCellRefreshEvent(Action onRefresh);
    }
}
