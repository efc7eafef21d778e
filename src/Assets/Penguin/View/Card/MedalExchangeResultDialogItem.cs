/*
 * Shows the items received from a medal exchange in a dialog with a single Yes button.
 * CreateParameter stores the item list, Setup keeps the parameter, and OnOpen reads the list back
 * and places one item thumbnail per item into the grid.
 */
namespace Penguin.View.Card
{
    using System.Collections.Generic;
    using Jackpot;
    using Jigbox.Components;
    using Penguin.DM;
    using Penguin.Loader;
    using Penguin.View.Common;
    using Penguin.View.Common.Dialog;
    using Penguin.View.Common.Item;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// メダル交換結果ダイアログ。
    /// </summary>
    public class MedalExchangeResultDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// アイテムサムネイルの表示先。
        /// </summary>
        [SerializeField]
        private GridLayoutGroup thumbnailGrid;

        /// <summary>
        /// ダイアログパラメータ獲得アイテムリスト。
        /// </summary>
        private static readonly string AcquiredItemsKey = "AcquiredItems";

        /// <summary>
        /// ダイアログパラメータ。
        /// </summary>
        private IMemory initialParameter;

        /// <summary>
        /// タイトルを返す。
        /// </summary>
        /// <value>タイトル。</value>
        public override string Title
        {
            get
            {
                return LocaleDM.GetText("card", "ui_View_Card_DialogItem_MedalExchangeResultDialogItem_1");
            }
        }

        /// <summary>
        /// ダイアログ属性。
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // Only the Yes button attribute is set, so the dialog offers a single
                // acknowledgement button and no choice.
                return CommonDialog.DialogAttribute.YesButton;
            }
        }

        /// <summary>
        /// パラメータを作成する。
        /// </summary>
        /// <param name="acquiredItems">獲得アイテム一覧。</param>
        /// <returns>パラメータ。</returns>
        public static IMemory CreateParameter(IList<IItem> acquiredItems)
        {
            IMemory parameter = new Memory();
            // The list is stored under AcquiredItemsKey and read back in OnOpen as the same type,
            // IList<IItem>.
            parameter.Set(AcquiredItemsKey, acquiredItems);
            return parameter;
        }

        /// <summary>
        /// ダイアログが作成された時に呼び出される。
        /// 一度しか呼び出されない。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        public override void Setup(IMemory parameter)
        {
            this.initialParameter = parameter;
        }

        /// <summary>
        /// ダイアログが開いたとき。
        /// </summary>
        public override void OnOpen()
        {
            IList<IItem> acquiredItems = this.initialParameter.Get<IList<IItem>>(AcquiredItemsKey);

            // The item thumbnail prefab is loaded once and instantiated for each item in list
            // order. An empty list adds no thumbnails.
            GameObject thumbnailGo = AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            foreach (IItem item in acquiredItems)
            {
                GameObject go = GameObject.Instantiate(thumbnailGo);
                ItemElement itemElement = go.GetComponent<ItemElement>();
                // Parenting without keeping the world position lets the grid layout place each
                // thumbnail, and ApplyItem then fills it from the item.
                itemElement.transform.SetParent(this.thumbnailGrid.transform, false);
                itemElement.ApplyItem(item);
            }
        }
    }
}
