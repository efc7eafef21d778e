/*
 * Shows one live reward as an item thumbnail plus its drop-rate text. OnAwake instantiates the
 * thumbnail prefab under the container, and Setup later fills it in.
 */
using Penguin.Extends;
using UnityEngine;
using Penguin.View.Common.Item;
using Penguin.Loader;

namespace Penguin.View.LivePrepare
{
    using LiveReward = DM.LiveSelectDM.LiveReward;

    /// <summary>
    /// ライブ報酬のサムネイル
    /// </summary>
    public class LiveRewardThumbnail : ViewBase
    {
        [SerializeField] Transform thumbnailContainer;
        [SerializeField] LocalizedText dropRate;

        ItemElement thumbnail;

        public void Setup(LiveReward reward)
        {
            // Depends on OnAwake having already created the thumbnail element.
            thumbnail.ApplyItem(reward.Reward);
            dropRate.text = reward.DropRate;
        }

        protected override void OnAwake()
        {
            GameObject prefab = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            GameObject go = Instantiate(prefab);

            thumbnail = go.GetComponent<ItemElement>();
            thumbnail.transform.SetParent(thumbnailContainer, false);
        }
    }
}
