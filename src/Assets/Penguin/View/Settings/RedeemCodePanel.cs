/*
 * Dialog panel that takes a code typed by the user, sends it for redemption and reports the
 * result. Setup attaches the two button handlers. The confirm handler ignores empty input, closes
 * the dialog, then calls RedeemCodeDM.ExchangeRedeemCode with a success callback and an error
 * callback. On success, each returned item becomes a PresentBoxDM.Present, presents sharing item
 * type and id are merged, and one localized line per item is shown in a message dialog. On
 * failure, the error is shown as localized text.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Title.Utils;
using Jigbox.Components;
using UnityEngine;
using UnityEngine.UI;
using SelmeVelDM = Penguin.DM.SelmeVelDM;

namespace Penguin.View.Settings
{
    // 引き換えコードパネル.
    public class RedeemCodePanel : CommonDialogItemBase
    {

        [SerializeField]
        private InputField ActiveInputField;

        [SerializeField]
        private SimpleButton SureBtn;

        [SerializeField]
        private SimpleButton CloseBtn;

        // 引き換えコードパネルを初期化.
        public override void Setup(Jackpot.IMemory parameter)
        {
            // Handlers are attached only here, so the buttons do nothing until Setup has run.
            SureBtn.AddEvent(InputEventType.OnClick, OnClickSure);
            CloseBtn.AddEvent(InputEventType.OnClick, OnClickCancel);
        }

        public override void OnClose()
        {
        }

        public override void OnOpen()
        {
            base.OnOpen();
        }

        // OK.
        private void OnClickSure()
        {
            // Empty input returns early and leaves the dialog open so the user can keep typing;
            // whitespace-only text is not empty here and is still sent.
            if (this.ActiveInputField.text.Length <= 0)
            {
                return;
            }

            // 戻る.
            DialogBase.Close();

            // The dialog is already closed, so both outcomes are reported through a new
            // MessageDialog rather than in this panel.
            RedeemCodeDM.ExchangeRedeemCode(
                this.ActiveInputField.text,
                (items) =>
                {
                    // NOTE -- アイテムtoプレゼント.
                    var nameMap = new Dictionary<string, int>(); // アイテム名ごとの数量.
                    var presents = new List<PresentBoxDM.Present>(); // プレゼント一覧.

                    // Ids count up from 0 in item order, so three returned items get ids 0, 1 and
                    // 2.
                    int id = 0;
                    foreach (var i in items)
                    {
                        // IItemに変換.
                        var item = (RewardItem)SelmeVelDM.ItemDM.ToIItem(i);

                        // アイテムの個数.
                        if (nameMap.ContainsKey(item.Name))
                        {
                            nameMap[item.Name] += (int)item.Amount; // 足し算.
                        }
                        else
                        {
                            nameMap[item.Name] = (int)item.Amount; // 初期化.
                        }

                        presents.Add(new PresentBoxDM.Present(
                           id: id,
                           itemType: i.ItemType,
                           itemId: i.ItemId,
                           name: item.Name,
                           thumbnailAssetPath: item.ThumbnailAssetPath,
                           inlineImageTag: item.InlineImageTag,
                           amount: i.Amount,
                           detail: string.Empty,
                           expiredAt: 123455,
                           postedAt: 122434,
                           grade: 3
                        ));

                        id++;
                    }

                    var format = new List<string>();
                    format.Add("恭喜您获得了以下礼物\n");
                    // Grouping by item type and id merges duplicates: two entries for the same
                    // item with amounts 5 and 3 become one row with TotalAmount 8, taking name,
                    // image tag and unit from the first entry.
                    var itemFormat = presents
                        .GroupBy(row => new { row.ItemType, row.ItemId })
                        .Select(row => new { row.First().Name, row.First().InlineImageTag, TotalAmount = (int?)row.Sum(x => x.Amount), row.First().Unit });
                    format.AddRange(itemFormat.Select(row => LocaleDM.GetText("present", "m_present_receive_page_item", row.InlineImageTag, row.Name, row.TotalAmount, row.Unit)));

                    string title = PresentBoxDM.GetReceiveMessageTitle();
                    // The header already ends with a newline, so joining with another leaves a
                    // blank line before the item lines.
                    string message = string.Join("\n", format.ToArray());

                    MessageDialog.Open(title, message);
                },
                (e) =>
                {
                    // The error's string form is used as the key for looking up the localized
                    // message.
                    MessageDialog.Open(LocaleDM.GetText(LoginUtils.LT_TAG, e.ToString()));
                }
            );
        }

        // キャンセル.
        private void OnClickCancel()
        {
            // Cancel calls CloseAll on Base, while confirm uses DialogBase.Close.
            Base.CloseAll();
        }

    }

}
