/*
 * A list cell for one item the user owns. It shows the item's thumbnail, detail text and date,
 * taken from the IUserItem of its bound cell adaptor.
 */
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Item;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Settings
{

    // アイテムリストのアイテム.
    public class UserItem : ViewBase, ICell
    {
        // アイテム画像.
        [SerializeField]
        private ItemElement itemThumbnail = null;

        // アイテム詳細.
        [SerializeField]
        private LocalizedText detail = null;

        // アイテム期間.
        [SerializeField]
        private LocalizedText period = null;

        private CellAdaptor<IUserItem> adaptor;

        /// <summary>
        /// The previous adaptor's cell events are switched off before the new one is bound, so a
        /// reused cell follows only its current item.
        /// </summary>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }
            this.adaptor = adaptor as CellAdaptor<IUserItem>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {
            // The item is read again on every update, so the cell always reflects the adaptor
            // bound now.
            IUserItem item = this.adaptor.ValueObject;
            // アイテム画像を設定
            this.itemThumbnail.ApplyItem(item, null);
            this.detail.text = item.Detail;
            this.period.text = item.Date;
        }
    }

}
