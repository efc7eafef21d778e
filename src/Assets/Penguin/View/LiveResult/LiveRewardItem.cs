/*
 * Shows one live reward through an item thumbnail created in OnAwake. When the reward has a base
 * amount that differs from its final amount, the thumbnail first shows the base amount. A hidden
 * overlay holding the final amount is prepared and revealed later by PlayAnim. Setup relies on the
 * item created in OnAwake.
 */
using Penguin.DM;
using UnityEngine;
using Penguin.Loader;
using Penguin.View.Common.Item;

namespace Penguin.View.LiveResult
{
    public class LiveRewardItem : ViewBase
    {
        [SerializeField]
        private Transform container;

        [SerializeField]
        private GameObject amountPrefab;

        private GameObject amountAnimObj;

        private ItemElement item;

        public void Setup(LiveResultDM.RewardItem rewardItem)
        {
            // Rewards without an amount are not applied, so the thumbnail keeps whatever it showed
            // before.
            if (rewardItem.Item.Amount.HasValue == false)
            {
                return;
            }
            this.item.ApplyItem(rewardItem.Item);

            // Example: base 100 and amount 150. The item shows 100 and the overlay text is
            // formatted with 150. With no base, or a base equal to the amount, no overlay is made.
            if (rewardItem.BaseAmount.HasValue == false ||
                rewardItem.BaseAmount == rewardItem.Item.Amount)
            {
                return;
            }

            this.item.ChangeAmount(rewardItem.BaseAmount.Value);

            // create amount animation prefab.
            this.amountAnimObj = UnityEngine.Object.Instantiate(this.amountPrefab) as GameObject;
            // The overlay stays inactive until PlayAnim, and is placed at the item's origin.
            this.amountAnimObj.SetActive(false);

            Transform child = this.amountAnimObj.transform;
            child.SetParent(this.item.transform, false);
            child.localPosition = Vector3.zero;

            Jigbox.Components.TextView amountLabel =
                this.amountAnimObj.GetComponentInChildren<Jigbox.Components.TextView>();
            if (amountLabel != null)
            {
                amountLabel.Text = LocaleDM.GetText("common", "ui_View_Common_Dialog_Item_2",
                    rewardItem.Item.Amount);
            }
        }

        public void PlayAnim()
        {
            // With no overlay, the item keeps its own amount text.
            if (this.amountAnimObj == null)
            {
                return;
            }

            // The item's amount text is hidden so only the overlay's final amount is visible.
            this.item.HideAmountText();
            this.amountAnimObj.SetActive(true);
        }

        protected override void OnAwake()
        {
            var obj = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            var itemObj = UnityEngine.Object.Instantiate(obj) as GameObject;
            this.item = itemObj.GetComponent<ItemElement>();
            this.item.transform.SetParent(this.container, false);
            this.container.gameObject.SetActive(true);
        }
    }
}
