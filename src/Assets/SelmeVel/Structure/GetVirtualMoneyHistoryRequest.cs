using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// 仮想通貨使用履歴取得リクエスト
    /// </summary>
    public class GetVirtualMoneyHistoryRequest : ISerializable
    {
        /// <summary>
        /// GetVirtualMoneyHistoryRequest インスタンス初期化
        /// </summary>
        /// <param name="itemType">itemTypeId</param>
        /// <param name="itemId">指定時には指定アイテムのみの使用履歴(null指定可)</param>
        public GetVirtualMoneyHistoryRequest(ItemType itemType, int? itemId)
        {
            // ItemType selects the kind of item. The response lists usage entries, each with an
            // item name and the amount used.
            ItemType = itemType;
            // A null itemId asks for the history of every item of itemType. A value limits it to
            // that one item.
            ItemId = itemId;
        }
        /// <summary>
        /// itemTypeId
        /// </summary>
        public ItemType ItemType { get; private set; }
        /// <summary>
        /// itemId 指定時には指定アイテムのみの使用履歴
        /// </summary>
        public int? ItemId { get; private set; }
    }

    /// <summary>
    /// 仮想通貨使用履歴取得レスポンス
    /// </summary>
    public class GetVirtualMoneyHistoryResponse : IDeserializable
    {
        //GetVirtualMoneyHistoryResponse インスタンス初期
        public GetVirtualMoneyHistoryResponse() { }
        /// <summary>
        /// 仮想通貨使用履歴
        /// </summary>
        public List<VirtualMoneyHistoryItem> VirtualMoneyHistory { get; set; }
    }

    /// <summary>
    /// 仮想通貨使用履歴
    /// </summary>
    public class VirtualMoneyHistoryItem : IDeserializable
    {
        //仮想通貨使用履歴　インスタンス初期化
        public VirtualMoneyHistoryItem()
        { }

        /// <summary>
        /// itemName アイテム名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 使用金額
        /// </summary>
        public int Amount { get; set; }
    }
}
