/*
 * Fills one scroll-list cell with a notice: its title, publish date, summary text, a "new" marker
 * and an optional banner image. A cell adaptor supplies the notice itself plus a list-wide info
 * object, fetched from its parameters by key, that fixes the main content height. RebindAdaptor
 * has to run before OnUpdateCell, which reads the adaptor without a null check. When a banner path
 * is set, the image loads asynchronously and the text area is then fitted into whatever height the
 * banner leaves. OnAwake wires the cell button to the adaptor's click event and puts the new-icon
 * prefab under the marker object.
 */
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using UnityEngine;
using UnityEngine.UI;
using Jigbox.Components;

namespace Penguin.View.Notice
{
    public class NoticeDialogItemContent : ViewBase, ICell
    {

        [UnityEngine.SerializeField]
        private LocalizedText titleText;
        [UnityEngine.SerializeField]
        private LayoutElement mainContentLayout;
        [UnityEngine.SerializeField]
        private RawImage bannerImage;
        [UnityEngine.SerializeField]
        private LayoutElement bannerLayout;
        [UnityEngine.SerializeField]
        private TextView mainContentText;
        [UnityEngine.SerializeField]
        private LayoutElement textLayout;
        [UnityEngine.SerializeField]
        private LocalizedText dateText;
        [UnityEngine.SerializeField]
        private GameObject newIcon;
        [UnityEngine.SerializeField]
        private GameObject newIconPrefab;
        [UnityEngine.SerializeField]
        private SimpleButton contentButton;

        private CellAdaptor<NoticeDM.Notice> adaptor;

        public static readonly string NoticeListParamKey = "NoticeListParam";

        public static readonly float HeightWithoutMainContent = 98;
        /// <summary>
        /// Vertical gap reserved between the banner and the text below it.
        /// </summary>
        public static readonly float TextImageSpace = 8;

        public void RebindAdaptor(IAdaptor adaptor)
        {
            // Turns off events on the previously bound adaptor, so a reused cell stops reacting
            // for its old item.
            if (this.adaptor != null) this.adaptor.SetCellEventEnabled(false);
            // The adaptor must be a CellAdaptor of NoticeDM.Notice; any other type yields null
            // here and the next line throws.
            this.adaptor = adaptor as CellAdaptor<NoticeDM.Notice>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {

            NoticeDM.Notice notice = adaptor.ValueObject;
            // The same list-wide info object arrives under NoticeListParamKey for every cell.
            NoticeDM.NoticeListInfo noticeListInfo = adaptor.Param.Get<NoticeDM.NoticeListInfo>(NoticeListParamKey);

            //見出し
            mainContentLayout.preferredHeight = noticeListInfo.MainContentHeight;

            mainContentText.Text = NoticeDM.GetSummaryText(notice);
            dateText.text = notice.PublishedDateText;
            titleText.text = notice.TitleText;
            newIcon.SetActive(NoticeDM.IsNewArrivalsNotice(noticeListInfo, notice));

            if (!string.IsNullOrEmpty(notice.NoticeListBannerPath))
            {
                // Until this callback runs, the banner and text keep whatever state the cell had
                // before.
                Penguin.Loader.AssetLoader.LoadAsync<Texture2D>(notice.NoticeListBannerPath, (Texture2D texture) =>
                {
                    bannerImage.gameObject.SetActive(true);

                    //バナー画像貼り付け
                    bannerImage.texture = texture;

                    //バナー画像サイズ調整
                    bannerLayout.preferredWidth = texture.width;
                    bannerLayout.preferredHeight = texture.height;

                    //バナーの下にテキストを表示できるか調整
                    float spaceForText = noticeListInfo.MainContentHeight - texture.height - TextImageSpace;
                    if (spaceForText > 0)
                    {
                        //余白にテキストを表示させる
                        mainContentText.gameObject.SetActive(true);

                        textLayout.preferredHeight = spaceForText;

                    }
                    else
                    {
                        //余白がないので非表示
                        mainContentText.gameObject.SetActive(false);
                    }

                }, null);
            }
            else
            {
                //バナー非表示
                bannerImage.gameObject.SetActive(false);

                //テキストは通常サイズで表示
                mainContentText.gameObject.SetActive(true);
                // With no banner, the text gets the full main content height.
                textLayout.preferredHeight = noticeListInfo.MainContentHeight;
            }
        }

        protected override void OnAwake()
        {

            contentButton.AddEvent(InputEventType.OnClick, () =>
            {
                // Clicks that arrive before any adaptor is bound are ignored.
                if (adaptor != null)
                {
                    //先に見出しをクリックした時の挙動を割り当て
                    adaptor.InvokeClickEvent();
                }
            });


            // The prefab copy is parented under newIcon, so the SetActive calls in OnUpdateCell
            // show or hide it too.
            Instantiate(newIconPrefab, newIcon.transform, false);
        }
    }
}
