/*
 * Fills one row of a change list from an IChangeElement, showing the item name on its own and
 * again in front of the before and after values.
 */
using Jigbox.Components;
using Penguin.DM.Dbapi;
using static Penguin.DM.ShopDM;
using UnityEngine;

namespace Penguin.View.Shop
{
    /// <summary>
    /// 変更点要素
    /// </summary>
    public class ChangeElement : ViewBase
    {
        /// <summary>
        /// 項目名
        /// </summary>
        [SerializeField]
        private TextView element;

        /// <summary>
        /// 変更前
        /// </summary>
        [SerializeField]
        private TextView before;

        /// <summary>
        /// 変更後
        /// </summary>
        [SerializeField]
        private TextView after;

        /// <summary>
        /// 変更点要素を設定する
        /// </summary>
        /// <param name="changeElement">DM要素</param>
        public void Setup(IChangeElement changeElement)
        {
            element.Text = changeElement.Element;
            // Both value labels repeat the item name as a prefix: name "Level" with before text
            // "3" shows "Level3".
            before.Text = changeElement.Element + changeElement.BeforeText;
            after.Text = changeElement.Element + changeElement.AfterText;
        }
    }
}
