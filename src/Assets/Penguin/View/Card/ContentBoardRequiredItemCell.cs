/*
 * Shows one item required by the content board, using a thumbnail element and a holding-amount
 * text. OnAwake creates the thumbnail from a synchronously loaded prefab, and Setup fills both
 * from a RequiredItem, so Setup depends on OnAwake having run. Tapping the cell opens a fixed hint
 * message dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Item;

namespace Penguin.View.Card
{
    /// <summary>
    /// コンテンツボードの必要アイテム用セル
    /// </summary>
    public class ContentBoardRequiredItemCell : ViewBase
    {
        /// <summary>
        /// クリック時のハンドラ
        /// </summary>
        [SerializeField]
        private Extends.SimpleButton itemButton;
        
        /// <summary>
        /// アイテムサムネを格納するTransform
        /// </summary>
        [SerializeField]
        private Transform itemContainer;
        
        /// <summary>
        /// 所持数の表示に使用するテキスト
        /// </summary>
        [SerializeField]
        private LocalizedText holdingAmountText;

        /// <summary>
        /// アイテムサムネ
        /// </summary>
        private Common.Item.ItemElement itemThumbnail;

        /// <summary>
        /// 必要アイテム情報をセットします。
        /// </summary>
        /// <param name="item">必要アイテム情報</param>
        public void Setup(ContentBoardDM.RequiredItem item)
        {
            itemThumbnail.ApplyItem(item);
            // The message is built by ContentBoardDM from the holding amount alone.
            holdingAmountText.text = ContentBoardDM.GetHoldingItemAmountMessage(item.HoldingAmount);
        }
		
        /// <summary>
        /// Awake時の処理を記述
        /// </summary>
        protected override void OnAwake()
        {
            GameObject prefab = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            GameObject itemElement = Instantiate<GameObject>(prefab);
            itemElement.transform.SetParent(itemContainer, false);
            itemThumbnail = itemElement.GetComponent<ItemElement>();
            itemButton.AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
            {
                // The same hint is shown for every item; the tapped item is not passed to the
                // dialog.
                MessageDialog.Open(ContentBoardDM.HintDialogTitle, ContentBoardDM.HintDialogDetail);
            });
        }
	}
}
