/*
 * Full-screen dialog that shows an appeal notice: banner, title, and a body of text and card
 * entries, with buttons to close it or stop the notice. The notice travels in a Memory built by
 * CreateDialogParameter and is read back in Setup, which also fetches its detail list. LoadAssets
 * then loads card prefabs and preloads card images and the banner. OnOpen builds the body from
 * templates, and OnClose evicts the preloaded images. No title, background theme or back button is
 * offered.
 */
using Jackpot;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.DM;
using Jigbox.Components;
using Penguin.Extends;

namespace Penguin.View.Notice {
    public class NoticeAppealDialogItem : FullScreenDialogItemBase {
        [SerializeField]
        private GameObject scrollView;
        [SerializeField]
        private RectTransform bodyContainer;
        [SerializeField]
        private RawImage bannerImage;
        [SerializeField]
        private TextView titleText;
        [SerializeField]
        private TextView textTemplate;
        [SerializeField]
        private Transform cardItemTemplate;
        [SerializeField]
        private SimpleButton closeButton;
        [SerializeField]
        private SimpleButton disableNoticeButton;

        private NoticeDM.AppealNotice valueObject;
        private List<NoticeDM.INoticeDetail>            detailList;
        private GameObject cardPrefab;
        private GameObject cardDetailPrefab;

        /// <summary>
        /// Memory key shared by CreateDialogParameter and Setup to pass the notice.
        /// </summary>
        private static readonly string AppealNoticeKey = "AppealNoticeKey";

        /// <summary>
        /// Center image paths preloaded by LoadAssets and evicted from AssetCache in OnClose.
        /// </summary>
        private List<string> cachedImages;

        public override bool HasTitle {
            get {
                return false;
            }
        }

        public override BackgroundTheme BackgroundTheme {
            get {
                return null;
            }
        }

        public override bool HasBackButton {
            get {
                return false;
            }
        }

        public static IMemory CreateDialogParameter(NoticeDM.AppealNotice valueObject) {
            var param = new Memory();
            param.Set(AppealNoticeKey, valueObject);
            return param;
        }

        /// <summary>
        /// Relies on Setup having filled detailList and valueObject. Returns null when there is
        /// nothing to wait for, otherwise one combined operation over the image preload and the
        /// banner load.
        /// </summary>
        public override IAsyncOperation LoadAssets() {
            var asyncOps = new List<IAsyncOperation>();

            cachedImages = new List<string>();

            var cardDetails = detailList.Where(x => x is NoticeDM.NoticeCardDetail).Cast<NoticeDM.NoticeCardDetail>().ToList();
            if (cardDetails.Count > 0) {
                // Card prefabs are loaded synchronously, and only when at least one card detail
                // exists; OnOpen instantiates them.
                cardDetailPrefab = AssetLoader.Load<GameObject>(AssetPath.NoticeCardDetailPath);
                cardPrefab = AssetLoader.Load<GameObject>(AssetPath.CardPath);

                cachedImages.AddRange(cardDetails.Select(x => x.CenterImagePath).Distinct());
            }

            // Null and empty paths are dropped after Distinct, so only real paths reach PreloadAll
            // and later AssetCache.Clear.
            cachedImages = cachedImages.Where(x => !string.IsNullOrEmpty(x)).ToList();
            if (cachedImages.Count > 0) {
                asyncOps.Add(AssetLoader.PreloadAll<Texture2D>(cachedImages.ToArray()));
            }

            var bannerPath = valueObject.AppealNoticeBannerPath;
            if (!string.IsNullOrEmpty(bannerPath)) {
                asyncOps.Add(AssetLoader.LoadAsync<Texture2D>(bannerPath, (tex) => {
                    bannerImage.gameObject.SetActive(true);
                    bannerImage.texture = tex;

                    Vector2 size = new Vector2();
                    // Scales the banner to the scroll view's width, keeping its aspect: a 400x200
                    // texture in an 800-wide view gets ratio 2 and size 800x400.
                    float width = scrollView.GetComponent<RectTransform>().rect.width;
                    float ratio = width / bannerImage.texture.width;

                    size.x = width;
                    size.y = bannerImage.texture.height;
                    size.y *= ratio;

                    bannerImage.rectTransform.sizeDelta = size;
                    // The LayoutElement gets the same size so the body layout reserves the
                    // banner's scaled height.
                    LayoutElement layout = bannerImage.GetComponent<LayoutElement>();
                    layout.preferredWidth = size.x;
                    layout.preferredHeight = size.y;
                }));
            }
            else {
                // With no banner path the image is hidden and its texture cleared.
                bannerImage.gameObject.SetActive(false);
                bannerImage.texture = null;
            }

            return asyncOps.Count > 0 ? new MixedAsyncOperation(asyncOps.ToArray()) : null;
        }

        public override void Setup(IMemory parameter) {
            // Must run before LoadAssets and OnOpen, which both use these fields.
            valueObject = parameter.Get<NoticeDM.AppealNotice>(AppealNoticeKey);
            detailList = NoticeDM.GetAppealNoticeDetail(valueObject);
        }

        public override void OnOpen() {
            titleText.Text = valueObject.Title;

            // Builds the body in detail-list order: text details clone textTemplate, and card
            // details clone cardItemTemplate as a wrapper holding a NoticeCardDetail instance.
            // Details of any other type are skipped.
            foreach (var detail in detailList) {
                var textDetail = detail as NoticeDM.NoticeTextDetail;
                if (textDetail != null) {
                    var textView = Instantiate(textTemplate);
                    textView.gameObject.SetActive(true);
                    textView.transform.SetParent(bodyContainer, false);
                    // SetAsLastSibling keeps the body order the same as detailList.
                    textView.transform.SetAsLastSibling();
                    textView.Text = textDetail.Text;
                    continue;
                }

                var cardDetail = detail as NoticeDM.NoticeCardDetail;
                if (cardDetail != null) {
                    var cardDetailParent = Instantiate(cardItemTemplate);
                    cardDetailParent.gameObject.SetActive(true);
                    cardDetailParent.transform.SetParent(bodyContainer, false);
                    cardDetailParent.transform.SetAsLastSibling();

                    var go = Instantiate(cardDetailPrefab);
                    var viewComponent = go.GetComponent<NoticeCardDetail>();
                    viewComponent.transform.SetParent(cardDetailParent.transform, false);
                    viewComponent.Setup(cardDetail, cardPrefab);
                }
            }

            // A normalized position of 1 scrolls the view to the top.
            scrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
        }

        public override void OnClose() {
            AssetCache.Clear(cachedImages.ToArray());
        }

        protected override void OnAwake() {
            closeButton.AddEvent(InputEventType.OnClick, Close);
            disableNoticeButton.AddEvent(InputEventType.OnClick, OnDisableNotice);
        }

        private void OnDisableNotice() {
            // The notice is disabled through NoticeDM before closing, so the close callback runs
            // after that.
            NoticeDM.DisableAppealNotice(valueObject);
            Close();
        }

        private void Close() {
            // Closes first, then passes this item's Parameter to the dialog callback if one is
            // set.
            DialogBase.Close();
            DialogBase.Callback.NullSafeInvoke(Parameter);
        }
    }
}
