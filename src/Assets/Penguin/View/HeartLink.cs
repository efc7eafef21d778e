/*
 * Fills each HeartLinkCell under the container with the entry at the same index in HeartLinkList.
 * The list must have at least as many entries as there are cells.
 */
using UnityEngine;
using Penguin.DM;
using Penguin.View.Idol;

namespace Penguin.View
{
    public class HeartLink : ViewBase
    {
        [SerializeField]
        GameObject cellContainer;

        public void Setup(UserDetailDM.UserDetail detail)
        {
            var cells = cellContainer.GetComponentsInChildren<HeartLinkCell>();
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i].Setup(detail.HeartLinkList[i]);
            }
        }
    }
}
