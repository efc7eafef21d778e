/*
 * List cell that shows one mission. OnAwake loads the item thumbnail prefab, instantiates it and
 * places it under its container. Setup fills the detail and reward text, the reward item
 * thumbnail, the clear filter and the new badge. Because the thumbnail only exists after OnAwake,
 * Setup relies on OnAwake having run first.
 */
using Jigbox.Components;
using Penguin.View.Common.Item;
using Penguin.Loader;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Home
{
    public class MissionListCell : ViewBase
    {
        [SerializeField]
        private TextView detailText;
        [SerializeField]
        private TextView rewardText;

        [SerializeField]
        private RectTransform itemThumbnailContainer;
        [SerializeField]
        private GameObject clearFilter;
        [SerializeField]
        private GameObject newBadge;

        private ItemElement thumbnail;

        public void Setup(Penguin.DM.Mission mission)
        {
            // Setup activates the whole cell, so a cell that was hidden is shown again when it is
            // filled.
            this.gameObject.SetActive(true);

            detailText.Text = mission.DetailText;
            rewardText.Text = mission.RewardText;

            clearFilter.SetActive(mission.IsClear);

			thumbnail.gameObject.SetActive(true);
			thumbnail.ApplyItem(mission.RewardItem, null, false, false, false);

            newBadge.SetActive(mission.IsNew);
        }

        protected override void OnAwake()
        {
            var itemThumbnailPrefab = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            var go = Instantiate(itemThumbnailPrefab);
            thumbnail = go.GetComponent<ItemElement>();
            thumbnail.transform.SetParent(itemThumbnailContainer, false);
            // First sibling means it is drawn before, and so behind, the container's other UI
            // children.
            thumbnail.transform.SetAsFirstSibling();
        }
    }
}
