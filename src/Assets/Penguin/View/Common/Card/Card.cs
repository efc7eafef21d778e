/*
 * Displays a full card by loading its art through AsyncImage and switching rarity icons, rarity
 * frames, attribute marks and a name image to match a CardImage. Sizing fits the card to its
 * parent cell at a fixed 1.4 height-to-width ratio, then scales the decoration container relative
 * to a 732-wide design size. Clicks go through a SimpleButton whose handler is added once in
 * OnAwake and reads the currently stored callback, so SetClickEvent can swap or clear it at any
 * time.
 */
using System;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.DM;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM.Dbapi;

namespace Penguin.View.Common.Card
{
    /// <summary>
    /// カード表示
    /// </summary>
    public class Card : AsyncImage
    {
        [SerializeField]
        private GameObject frontUi; // インスペクタにcardUIの親を入れた場合はここを表/裏共に表示非表示の調整は直下のUIで対応（軽量化のため）
        [SerializeField]
        private GameObject frameUi;
        [SerializeField]
        private GameObject[] rarityIconList;
        [SerializeField]
        private GameObject[] rarityFrameList;
        [SerializeField]
        private GameObject[] liveAttribute;
        [SerializeField]
        private GameObject[] nameImageList;
        [SerializeField]
        private RectTransform sizeScaler;
        [SerializeField]
        private GameObject newIcon;
        [SerializeField]
        private GameObject newIconPrefab;
        [SerializeField]
        private GameObject specialIcon;

        [SerializeField]
        private SimpleButton button;

        /// <summary>
        /// Design size of the card layout; only its width is used, as the divisor in
        /// UpdateFrameSize.
        /// </summary>
        private static readonly Vector2 DefaultSize = new Vector2(732f, 1024f);

        /// <summary>
        /// Height divided by width.
        /// </summary>
        private const float CardAspectRatio = 1.4f;

        public bool IsFrontUiEnabled
        {
            get
            {
                return frontUi.gameObject.activeSelf;
            }

            set
            {
                frontUi.gameObject.SetActive(value);
            }
        }

        public bool IsFrameUiEnabled
        {
            get
            {
                return frameUi.gameObject.activeSelf;
            }

            set
            {
                frameUi.gameObject.SetActive(value);
            }
        }

        #region data保持
        private Action<Card> clickEvent;
        #endregion

        /// <summary>
        /// cardImageデータを元に自身の表示を更新する
        /// </summary>
        public void SetCardImage(CardImage card)
        {
            LoadImage(card.CardAssetPath);

            // Index order is fixed as 0 Normal, 1 Rare, 2 SuperRare and 3 UltraRare, so both
            // arrays need at least four entries. Any other rarity hides all four.
            rarityIconList[0].SetActive(card.Rarity == CardRarity.Normal);
            rarityIconList[1].SetActive(card.Rarity == CardRarity.Rare);
            rarityIconList[2].SetActive(card.Rarity == CardRarity.SuperRare);
            rarityIconList[3].SetActive(card.Rarity == CardRarity.UltraRare);

            rarityFrameList[0].SetActive(card.Rarity == CardRarity.Normal);
            rarityFrameList[1].SetActive(card.Rarity == CardRarity.Rare);
            rarityFrameList[2].SetActive(card.Rarity == CardRarity.SuperRare);
            rarityFrameList[3].SetActive(card.Rarity == CardRarity.UltraRare);

            // Needs three entries; an attribute other than the three listed hides all of them.
            liveAttribute[0].SetActive(card.LiveAttribute == LiveAttribute.Attribute1);
            liveAttribute[1].SetActive(card.LiveAttribute == LiveAttribute.Attribute2);
            liveAttribute[2].SetActive(card.LiveAttribute == LiveAttribute.Attribute3);

            for (int i = 0; i < nameImageList.Length; ++i)
            {
                // Idol ids are treated as 1-based: id 3 shows nameImageList[2], and an id beyond
                // the list shows none.
                nameImageList[i].SetActive(card.IdolId == i + 1);
            }
        }

        /// <summary>
        /// A GridLayoutGroup parent supplies its cell size; otherwise the parent must be a
        /// RectTransform, and its rect size is used.
        /// </summary>
        public void SetParentSize()
        {
            var parent = transform.parent;
            var grid = parent.GetComponent<GridLayoutGroup>();
            if (grid != null)
            {
                SetCardSize(grid.cellSize);
            }
            else
            {
                SetCardSize((parent as RectTransform).rect.size);
            }
        }

        public void ShowNewIcon(bool b)
        {
            newIcon.SetActive(b);
        }

        public void ShowSpecialIcon(bool b)
        {
            specialIcon.SetActive(b);
        }

        /// <summary>
        /// クリックを許可する場合
        /// </summary>
        public void SetClickEvent(Action<Card> onClick)
        {
            clickEvent = onClick;
            // The button is clickable only while a callback is present; passing null disables it.
            button.Clickable = clickEvent != null;
        }

        public void SetTransitionEnabled(bool enabled)
        {
            var transition = button.GetComponent<SimpleButtonTransition>();
            if (transition != null)
            {
                transition.IsTransitionEnabled = enabled;
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            // The lambda reads clickEvent at click time, so later SetClickEvent calls take effect
            // without re-adding the handler.
            button.AddEvent(InputEventType.OnClick, () => { clickEvent.NullSafeInvoke(this); });
            button.Clickable = clickEvent != null;
            // A fully transparent disabled color keeps a non-clickable card from being tinted.
            button.DisableColor = new Color(1, 1, 1, 0);
            // Runs on each Awake and places one copy of the prefab under newIcon.
            Instantiate(newIconPrefab, newIcon.transform, false);
        }

        private void SetCardSize(Vector2 size)
        {
            RectTransform rectTransform = transform as RectTransform;

            // A positive buffer means the height is short for the width, and a negative one means
            // it is too tall; within 1 unit the size is kept. For example, (100,100) gives buffer
            // 40, so the height becomes 140, while (100,200) gives -60, so the width becomes about
            // 142.9.
            float buffer = CardAspectRatio * size.x - size.y;
            float errorRange = 1f;
            if (Mathf.Abs(buffer) > errorRange)
            {
                if (buffer > 0)
                {
                    size.y = CardAspectRatio * size.x;
                }
                else
                {
                    size.x = 1 / CardAspectRatio * size.y;
                }
            }

            rectTransform.sizeDelta = size;
            UpdateFrameSize();
        }

        private void UpdateFrameSize()
        {
            RectTransform rectTransform = transform as RectTransform;
            // Scales the decoration container by rendered width over 732; for example, a 183-wide
            // card gives scale 0.25.
            float scale = rectTransform.rect.width / Card.DefaultSize.x;
            sizeScaler.localScale = Vector3.one * scale;
        }
    }
}
