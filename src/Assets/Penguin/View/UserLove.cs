/*
 * Lays out a user's idols as medium thumbnails, one grid container per group key in detail.Idols.
 * Clicking a thumbnail plays that idol's selection voice.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.View.Common.Card;

namespace Penguin.View
{
    public class UserLove : ViewBase
    {
        [SerializeField]
        Transform[] gridContainers;

        /// <summary>
        /// グループごとにGridを生成し保持しているアイドル情報を表示する。
        /// </summary>
        public void Setup(UserDetailDM.UserDetail detail)
        {
            var asset = Loader.AssetLoader.Load<IdolThumbnailMedium>(AssetPath.IdolThumbnailMediumPath);

            var idolList = detail.Idols;
            // Groups map to containers by the enumeration order of Idols.Keys. Groups past the
            // last container are skipped.
            var groupList = System.Linq.Enumerable.ToArray(idolList.Keys);
            for (int i = 0; i < groupList.Length; i++)
            {
                if (gridContainers.Length > i)
                {
                    var idols = idolList[groupList[i]];
                    for (int idolCount = 0; idolCount < idols.Count; idolCount++)
                    {
                        // A new thumbnail is instantiated for each idol and appended to the
                        // container. Existing children are not removed here.
                        var t = Instantiate(asset);
                        t.Setup(idols[idolCount], OnClickIdol);
                        t.transform.SetParent(gridContainers[i], false);
                    }
                }
            }
        }

        void OnClickIdol(IIdol idol)
        {
            SingletonMonoBehaviour<Sound>.Instance.Play(IdolTopDM.GetIdolSelectSystemVoiceCueInfo(idol.IdolId));
        }
    }
}
