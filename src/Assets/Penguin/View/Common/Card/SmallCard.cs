/*
 * A small card image whose rarity frame, rarity icon, live attribute and idol name plate are
 * picked by showing one child of each container and shrinking the rest to zero scale. SetCardImage
 * loads the art and chooses those children; the other methods set the overall scale, the attribute
 * size, which overlay groups show, and whether taps are reported. Clicks report the CardId of the
 * card from the last SetCardImage, and only once SetClickEvent has supplied a callback.
 */
using System;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Common.Card
{
    public class SmallCard : AsyncImage
    {
        [SerializeField] private GameObject frameUi;
        [SerializeField] private Transform rarityFrameContainer;
        [SerializeField] private Transform rarityIconContainer;
        [SerializeField] private Transform liveAttributeContainer;
        [SerializeField] private Transform nameImageContainer;
        [SerializeField] private GameObject newIcon;
        [SerializeField] private GameObject newIconPrefab;
        [SerializeField] private GameObject specialIcon;
        [SerializeField] private SimpleButton button;

        /// <summary>
        /// Reads and writes the active flag of the frame overlay root, which holds the rarity,
        /// attribute and name containers.
        /// </summary>
        public bool IsFrameUiEnabled
        {
            get => frameUi.gameObject.activeSelf;
            set => frameUi.gameObject.SetActive(value);
        }

        private Action<int> clickEvent;
        private CardImage card;

        public void SetCardImage(CardImage card)
        {
            this.card = card;
            LoadImage(card.SmallCardAssetPath);
            
            // The rarity's position among the values Enum.GetValues returns picks the child; a
            // value not in that list gives -1 and hides every child.
            var rarities = ((CardRarity[]) Enum.GetValues(typeof(CardRarity)))
                .Cast<CardRarity>()
                .ToList();
            var rarityIndex = rarities.FindIndex(x => x == card.Rarity);
        
            for (var i = 0; i < rarityFrameContainer.childCount; i++)
            {
                // Children are hidden by zero scale rather than deactivation, so their active
                // state stays free for other uses.
                rarityFrameContainer.GetChild(i).localScale = rarityIndex == i
                    ? Vector3.one
                    : Vector3.zero;
            }

            for (var i = 0; i < rarityIconContainer.childCount; i++)
            {
                rarityIconContainer.GetChild(i).localScale = rarityIndex == i
                    ? Vector3.one
                    : Vector3.zero;
            }
            
            var attributes = ((LiveAttribute[]) Enum.GetValues(typeof(LiveAttribute)))
                .Cast<LiveAttribute>()
                .ToList();
            var attributeIndex = attributes.FindIndex(x => x == card.LiveAttribute);
        
            for (var i = 0; i < liveAttributeContainer.childCount; i++)
            {
                liveAttributeContainer.GetChild(i).localScale = attributeIndex == i
                    ? Vector3.one
                    : Vector3.zero;
            }
            
            // Name plates are matched by IdolId minus one: IdolId 3 shows child 2, and an IdolId
            // of 0 or above the child count hides them all.
            for (var i = 0; i < nameImageContainer.childCount; i++)
            {
                nameImageContainer.GetChild(i).localScale = card.IdolId == i + 1
                    ? Vector3.one
                    : Vector3.zero;
            }
        }

        public void SetSize(Vector2 size)
        {
            var rectTransform = (transform as RectTransform);
            // Scales uniformly from height alone; for example, a 200-high card asked to be 100
            // high gets scale 0.5, and size.x is not used.
            transform.localScale = Vector3.one * (size.y / rectTransform.sizeDelta.y);
        }

        public void SetAttributeSize(Vector2 size)
        {
            for (var i = 0; i < liveAttributeContainer.childCount; i++)
            {
                var t = liveAttributeContainer.GetChild(i) as RectTransform;
                t.sizeDelta = size;
            }
        }

        public void ResizeAttributeContainer(Vector3 scale)
        {
            var rectTransform = (transform as RectTransform);
            // Divides by the card's own scale so the attribute icons end up at scale.y overall:
            // with the card at 0.5 and scale.y 1, the container gets 2.
            var s = Vector3.one * (scale.y / rectTransform.localScale.y);
            liveAttributeContainer.localScale = s;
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
        /// Always turns the frame root on, then picks which of its three groups show.
        /// </summary>
        public void ShowFrameUi(bool isRarity, bool isAttribute, bool isIdolName)
        {
            IsFrameUiEnabled = true;
            rarityFrameContainer.gameObject.SetActive(isRarity);
            liveAttributeContainer.gameObject.SetActive(isAttribute);
            nameImageContainer.gameObject.SetActive(isIdolName);
        }

        public void SetClickEvent(Action<int> onClick)
        {
            clickEvent = onClick;
            // The button accepts taps only while a callback exists; passing null turns it off
            // again.
            button.Clickable = clickEvent != null;
        }

        protected override void OnAwake()
        {
            // No callback exists yet at Awake, so the button starts out not clickable until
            // SetClickEvent provides one.
            button.Clickable = clickEvent != null;
            button.DisableColor = new Color(1, 1, 1, 0);
            button.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClick);
            Instantiate(newIconPrefab, newIcon.transform, false);
        }

        private void OnClick()
        {
            // card comes from SetCardImage, so that must have run before a tap.
            clickEvent?.Invoke(card.CardId);
        }
    }
}
