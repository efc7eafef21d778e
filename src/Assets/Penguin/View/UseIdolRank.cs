/*
 * Shows one entry of a user's idol usage ranking: an idol thumbnail plus rank and use-count texts,
 * which are already strings.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;

namespace Penguin.View
{
    public class UseIdolRank : ViewBase
    {
        [SerializeField]
        Transform thumbnailContainer;
        [SerializeField]
        LocalizedText rank;
        [SerializeField]
        LocalizedText useCount;

        IdolThumbnail thumbnail;

        /// <summary>
        /// 使用回数ランキングに応じたアイドルのサムネイルを生成、配置する
        /// </summary>
        public void Setup(UserDetailDM.LiveUseIdolRanking ranking)
        {
            // The thumbnail is created on the first Setup only and reused afterwards. Later calls
            // reapply data without adding more thumbnails.
            if (thumbnail == null)
            {
                var thumbnailAsset = AssetLoader.Load<GameObject>(AssetPath.IdolThumbnailPath);
                var thumbnailObject = Instantiate(thumbnailAsset);
                thumbnail = thumbnailObject.GetComponent<IdolThumbnail>();
                thumbnail.transform.SetParent(thumbnailContainer, false);
            }

            thumbnail.ApplyValueObject(ranking.IdolThumbnail);
            // Fitting runs after the data is applied, so the thumbnail is sized to the container
            // each time Setup runs.
            thumbnail.FitParentTransform();

            rank.text = ranking.Ranking;
            useCount.text = ranking.Count;
        }
    }
}
