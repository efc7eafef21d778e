/*
 * Shows one medal's thumbnail, name and its count before and after an exchange. OnAwake creates
 * the thumbnail element from a loaded prefab under itemContainer, and UpdateMedal then fills it
 * and the texts, so UpdateMedal depends on OnAwake having run.
 */
using Jigbox;
using Jigbox.Components;
using Penguin.Loader;
using Penguin.DM;
using Penguin.View.Common.Item;
using UnityEngine;


namespace Penguin.View.Card
{
	/// <summary>
    /// メダル交換 メダルの交換前と交換後の所持数を表示する
    /// </summary>
    public class MedalExchangeItem : ViewBase
    {
        /// <summary>
        /// アイテム情報が格納されているパネル
        /// </summary>
        [SerializeField]
        private Transform itemContainer;

        /// <summary>
        /// 交換前のテキスト
        /// </summary>
        [SerializeField]
        private TextView beforeValue;

        /// <summary>
        /// 交換後のテキスト
        /// </summary>
        [SerializeField]
        private TextView afterValue;

        /// <summary>
        /// グレーのカバー
        /// </summary>
        [SerializeField]
        private GameObject grayCover;

        /// <summary>
        /// 表題テキスト
        /// </summary>
        [SerializeField]
        private TextView title;

        /// <summary>
        /// アイテム本体
        /// </summary>
        private ItemElement element;

        /// <summary>
        /// メダルの情報を更新
        /// </summary>
        /// <param name="item">メダル</param>
        public void UpdateMedal(MedalItem item)
        {
            this.element.ApplyItem(item);
            this.beforeValue.Text = item.BeforeAmount;
            this.afterValue.Text = item.AfterAmount;
            this.title.Text = item.Name;
            // The gray cover shows when the before and after texts compare equal, so the exchange
            // leaves this medal's count unchanged; "10" and "10" show it, while "10" and "12" hide
            // it.
            this.grayCover.SetActive(string.Compare(item.BeforeAmount, item.AfterAmount) == 0);
        }

        /// <summary>
        /// Awake処理
        /// </summary>
        protected override void OnAwake()
        {
            var itemPrefab = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            this.element = Instantiate(itemPrefab).GetComponent<ItemElement>();
            // worldPositionStays is false, so the thumbnail takes on the container's layout.
            this.element.transform.SetParent(this.itemContainer, false);
        }
    }
}
