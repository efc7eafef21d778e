/*
 * A list cell for one related site. It shows the site name and opens the site URL on click,
 * reading both from a bound cell adaptor.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Settings
{

    // 共通情報リストセルクラス
    public class RelatedSitesItem : ViewBase, ICell
    {
        // 共通情報リンク名ラベル.
        [SerializeField]
        private LocalizedText titleLabel = null;

        // リンクのサイトを開くボタン.
        [SerializeField]
        private SimpleButton button = null;

        /// <summary>
        /// This is replaced on each rebind; the old adaptor's cell events are switched off first.
        /// </summary>
        CellAdaptor<SettingsDM.RelatedSite> adaptor;

        // 共通リストにアダプターにセットイベント
        public void RebindAdaptor(IAdaptor adaptor)
        {
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }
            this.adaptor = adaptor as CellAdaptor<SettingsDM.RelatedSite>;
            this.adaptor.SetCellEventEnabled(true);
        }

        // 共通リスト更新処理
        public void OnUpdateCell()
        {
            this.UpdateView();
        }

        protected override void OnAwake()
        {
            this.button.AddEvent(InputEventType.OnClick, this.OnClickButton);
        }

        // TitleLabelテキスト更新処理
        private void UpdateView()
        {
            // A null value leaves the label as it was, and a click with a null value is ignored in
            // the same way.
            if (this.adaptor.ValueObject == null)
            {
                return;
            }
            this.titleLabel.text = this.adaptor.ValueObject.Name;
        }

        // サイトのUrlを開く
        private void OnClickButton()
        {
            if (this.adaptor.ValueObject == null)
            {
                return;
            }

            // Opens the URL of the bound site through Unity's Application.OpenURL.
            Application.OpenURL(this.adaptor.ValueObject.Url);
        }
    }

}
