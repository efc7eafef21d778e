/*
 * Fills a notice panel for one card with the card's before and after images, an optional center
 * image and three text fields. Setup reads a NoticeDM.NoticeCardDetail and uses SetupCardImage to
 * instantiate the given card prefab into each image container. A missing image hides its section.
 * The center image is loaded asynchronously, so it can appear after Setup returns.
 */
using Jigbox.Components;
using Penguin.View.Common.Card;
using Penguin.DM;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;

namespace Penguin.View.Notice {
    public class NoticeCardDetail : ViewBase {
        [SerializeField]
        private LocalizedText title;
        [SerializeField]
        private Transform beforeContainer;
        [SerializeField]
        private Transform afterContainer;
        [SerializeField]
        private RawImage centerImage;
        [SerializeField]
        private TextView leaderSkill;
        [SerializeField]
        private TextView skill;
        [SerializeField]
        private TextView performance;

        public NoticeCardDetail() {
        }

        /// <summary>
        /// info.CardDetail is read without a null check, so it must be set.
        /// </summary>
        public void Setup(NoticeDM.NoticeCardDetail info, GameObject cardPrefab) {
            title.text = info.Title;

            if (info.CardDetail.CardImageBefore != null) {
                SetupCardImage(beforeContainer, info.CardDetail.CardImageBefore, cardPrefab);
                // The container's parent is toggled, not the container, so the whole section is
                // shown or hidden together.
                beforeContainer.parent.gameObject.SetActive(true);
            }
            else {
                beforeContainer.parent.gameObject.SetActive(false);
            }

            if (info.CardDetail.CardImageAfter != null) {
                SetupCardImage(afterContainer, info.CardDetail.CardImageAfter, cardPrefab);
                afterContainer.parent.gameObject.SetActive(true);
            }
            else {
                afterContainer.parent.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(info.CenterImagePath)) {
                string path = info.CenterImagePath;
                // The center image is only activated inside the callback, once the texture has
                // loaded.
                Loader.AssetLoader.LoadAsync<Texture2D>(path, (tex) => {
                    centerImage.gameObject.SetActive(true);
                    centerImage.texture = tex;
                    RectTransform rect = centerImage.GetComponent<RectTransform>();
                    // The image is sized to the texture's pixel size, so a 512x256 texture gives a
                    // sizeDelta of (512, 256).
                    rect.sizeDelta = new Vector2(tex.width, tex.height);
                }, null);
            }
            else {
                centerImage.gameObject.SetActive(false);
            }

            // Null details become empty strings, which clears any text from earlier.
            leaderSkill.Text = info.CardDetail.LeaderSkillDetail ?? string.Empty;
            skill.Text = info.CardDetail.SkillDetail ?? string.Empty;
            performance.Text = info.CardDetail.PerformanceDetail ?? string.Empty;
        }

        private void SetupCardImage(Transform cardContainer, CardImage cardImage, GameObject cardPrefab) {
            Common.Card.Card card = Instantiate(cardPrefab).GetComponent<Common.Card.Card>();
            // Passing false keeps the prefab's local layout under the container instead of its
            // world position.
            card.transform.SetParent(cardContainer, false);
            card.transform.SetAsLastSibling();
            card.SetCardImage(cardImage);
            card.SetParentSize();
        }
    }
}
