/*
 * Common dialog that shows a notice's detail: banner, title, text and card entries, and an
 * optional button that leads to the notice's destination. Setup reads the notice from the Memory
 * made by CreateDialogParameter, fetches its details and configures the transition button.
 * LoadAssets loads card prefabs and preloads card images and a fixed-width banner. OnOpen fills
 * the scroll content, and OnClose evicts the preloaded images. TransitionToScene maps the
 * destination to a scene load or to the shop dialog.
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
using Penguin.DM.Dbapi;
using Penguin.View.Shop;

namespace Penguin.View.Notice {
    public class NoticeDetailDialogItem : CommonDialogItemBase {
        [SerializeField]
        private ScrollRect scrollView;
        [SerializeField]
        private RectTransform scrollContent;
        [SerializeField]
        private RawImage bannerImage;
        [SerializeField]
        private LocalizedText titleText;
        [SerializeField]
        private TextView textTemplate;
        [SerializeField]
        private SimpleButton transitionButton;
        [SerializeField]
        private TextView transitionButtonText;

        private NoticeDM.Notice valueObject;
        private List<NoticeDM.INoticeDetail>            detailList;
        private GameObject cardPrefab;
        private GameObject cardDetailPrefab;

        private static readonly string NoticeDetailKey = "NoticeDetail";

        private List<string> cachedImages;
        /// <summary>
        /// Fixed width the banner is scaled to, independent of the scroll view's size.
        /// </summary>
        private static readonly float ContentWidth = 832f;

        public override CommonDialog.DialogAttribute Attribute {
            get {
                // Combined flag set: close button, white frame and extra-large horizontal layout.
                return CommonDialog.DialogAttribute.CloseButton
                     | CommonDialog.DialogAttribute.WhiteFrame
                     | CommonDialog.DialogAttribute.HorizonExLarge;
            }
        }

        public static IMemory CreateDialogParameter(NoticeDM.Notice valueObject) {
            var param = new Memory();
            param.Set(NoticeDetailKey, valueObject);
            return param;
        }


        /// <summary>
        /// Must run before LoadAssets and OnOpen. The transition button appears only when the
        /// notice has a destination, and its label comes from that destination.
        /// </summary>
        public override void Setup(IMemory parameter) {
            valueObject = parameter.Get<NoticeDM.Notice>(NoticeDetailKey);
            detailList  = NoticeDM.GetNoticeDetail(valueObject);

            if (valueObject.Destination != null) {
                transitionButton.gameObject.SetActive(true);
                transitionButton.AddEvent(InputEventType.OnClick, TransitionToScene);
                transitionButtonText.Text = NoticeDM.GetTransitionButtonText(valueObject.Destination.Value);
            }
            else {
                transitionButton.gameObject.SetActive(false);
            }
        }

        public override IAsyncOperation LoadAssets() {
            var asyncOps = new List<IAsyncOperation>();
            cachedImages = new List<string>();

            // Same preloading as in the appeal dialog: card prefabs load only when a card detail
            // exists, and distinct non-empty center images are preloaded here and cleared in
            // OnClose.
            var cardDetails = detailList.Where(x => x is NoticeDM.NoticeCardDetail).Cast<NoticeDM.NoticeCardDetail>().ToList();
            if (cardDetails.Count > 0) {
                cardDetailPrefab = AssetLoader.Load<GameObject>(AssetPath.NoticeCardDetailPath);
                cardPrefab = AssetLoader.Load<GameObject>(AssetPath.CardPath);

                cachedImages.AddRange(cardDetails.Select(x  => x.CenterImagePath)
                                                .Distinct());
            }

            cachedImages = cachedImages.Where(x => !string.IsNullOrEmpty(x)).ToList();
            if (cachedImages.Count > 0) {
                asyncOps.Add(AssetLoader.PreloadAll<Texture2D>(cachedImages.ToArray()));
            }

            var bannerPath = valueObject.NoticeDetailBannerPath;
            if (!string.IsNullOrEmpty(bannerPath)) {
                asyncOps.Add(AssetLoader.LoadAsync<Texture2D>(bannerPath, (tex) => {
                    bannerImage.gameObject.SetActive(true);
                    bannerImage.texture = tex;
                    Vector2 size = new Vector2();
                    // Keeps the banner's aspect at 832 wide: a 416x100 texture gives ratio 2 and
                    // size 832x200.
                    float ratio = ContentWidth / bannerImage.texture.width;
                    size.x = ContentWidth;
                    size.y = bannerImage.texture.height;
                    size.y *= ratio;
                    bannerImage.rectTransform.sizeDelta = size;
                    LayoutElement layout = bannerImage.GetComponent<LayoutElement>();
                    layout.preferredWidth = size.x;
                    layout.preferredHeight = size.y;
                }));
            }
            else {
                bannerImage.gameObject.SetActive(false);
                bannerImage.texture = null;
            }

            // Null means there is nothing to wait for.
            return asyncOps.Count > 0 ? new MixedAsyncOperation(asyncOps.ToArray()) : null;
        }

        public override void OnOpen() {
            titleText.text = valueObject.TitleText;

            // Text and card details are appended to scrollContent in list order; unlike the appeal
            // dialog, card views are parented directly with no wrapper.
            foreach (var detail in detailList) {
                var textDetail = detail as NoticeDM.NoticeTextDetail;
                if (textDetail != null) {
                    var textView = Instantiate(textTemplate);
                    textView.gameObject.SetActive(true);
                    textView.transform.SetParent(scrollContent, false);
                    textView.transform.SetAsLastSibling();
                    textView.Text = textDetail.Text;
                    continue;
                }

                var cardDetail = detail as NoticeDM.NoticeCardDetail;
                if (cardDetail != null) {
                    var go = Instantiate(cardDetailPrefab);
                    var viewComponent = go.GetComponent<NoticeCardDetail>();
                    viewComponent.transform.SetParent(scrollContent, false);
                    viewComponent.transform.SetAsLastSibling();
                    viewComponent.Setup(cardDetail, cardPrefab);
                }
            }

            // Resets the scroll to the top.
            scrollView.verticalNormalizedPosition = 1f;
        }

        public override void OnClose() {
            AssetCache.Clear(cachedImages.ToArray());
        }

        private void TransitionToScene() {
            // Destinations not listed here, including null, do nothing.
            switch (valueObject.Destination) {
                case NoticeDestination.Event:
                    Base.CloseAll();
                    Transition.LoadScene(SceneInfo.LiveEvent);
                    break;
                case NoticeDestination.LiveCampaign:
                    // The campaign state is created only when an id is present; the scene loads
                    // either way.
                    if (valueObject.DestinationId != null) {
                        NoticeDM.CreateCampaignLiveSelectState(valueObject.DestinationId.Value);
                    }
                    Base.CloseAll();
                    Transition.LoadScene(SceneInfo.LivePrepare);
                    break;
                case NoticeDestination.Gacha:
                    // With an id the Gacha scene is loaded with it as an argument, otherwise
                    // without one.
                    if (valueObject.DestinationId.HasValue) {
                        Base.CloseAll();
                        Transition.LoadScene(SceneInfo.Gacha, valueObject.DestinationId.Value);
                    }
                    else {
                        Base.CloseAll();
                        Transition.LoadScene(SceneInfo.Gacha);
                    }
                    break;
                case NoticeDestination.Shop:
                    // Only an id that matches a defined ProductCategory member is used, and a
                    // missing or unmatched id falls back to Item. Unlike the other branches, open
                    // dialogs are not closed here.
                    if (valueObject.DestinationId.HasValue && System.Enum.IsDefined(typeof(ProductCategory), valueObject.DestinationId.Value)) {
                        ShopDialog.Open((ProductCategory)valueObject.DestinationId.Value);
                    }
                    else {
                        ShopDialog.Open(ProductCategory.Item);
                    }
                    break;
            }
        }
    }
}
