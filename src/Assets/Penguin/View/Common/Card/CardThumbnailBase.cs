/*
 * Provides the shared layout for card thumbnails: it shows either a blank node or the content
 * node, then sets the gray cover, selection mark, rarity frame, attribute mark, level and rank
 * from a CardThumbnailObject. Visibility is switched through localScale between zero and one
 * rather than SetActive, so hidden parts stay active. On load it routes a second texture to the
 * background. When a subclass has set imageTrimInfo, it also copies the image material and hands
 * trim values to its shader before the base AsyncImage shows the texture. Subclasses supply click
 * and long-press behaviour through the virtual hooks wired in OnAwake.
 */
using System;
using Jigbox.Components;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using UnityEngine;
using Penguin.DM.Dbapi;
using UnityEngine.UI;

namespace Penguin.View.Common.Card
{
    public class CardThumbnailBase : AsyncImage
    {
        // テキストなどを配置するためのオブジェクトを入れておくノード
        [SerializeField]
        protected GameObject blankNode;
        [SerializeField]
        protected GameObject contentNode;

        [SerializeField]
        protected LocalizedText level;
        [SerializeField]
        protected GameObject rank;
        [SerializeField]
        protected GameObject maxRank;
        [SerializeField]
        protected LocalizedText rankText;
        [SerializeField]
        protected Image grayCover;
        [SerializeField]
        protected Transform selectedMark;
        /// <summary>
        /// Null unless a subclass sets it before loading; LoadSuccess applies shader cropping only
        /// when it is set.
        /// </summary>
        protected CardImageTrimInfo imageTrimInfo;

        [SerializeField]
        protected SimpleButton button;
        [SerializeField]
        private RawImage background;
        [SerializeField]
        private GameObject[] rarityFrames;
        [SerializeField]
        private GameObject[] attributes;

        /// <summary>
        /// UI size handed to the trimming shader as _UIWidth and _UIHeight; subclasses can override
        /// it for larger layouts.
        /// </summary>
        protected virtual float UIWidth
        {
            get
            {
                return 118.0f;
            }
        }

        protected virtual float UIHeight
        {
            get
            {
                return 210.0f;
            }
        }

        protected void ApplyValueObject(CardThumbnailObject valueObject, bool grayOut = false, bool selected = false)
        {
            var valueIcon = valueObject.Data;

            // Null data shows only the blank node and leaves all other parts as they were.
            if (valueIcon == null)
            {
                blankNode.transform.localScale = Vector3.one;
                contentNode.transform.localScale = Vector3.zero;
                return;
            }

            blankNode.transform.localScale = Vector3.zero;
            contentNode.transform.localScale = Vector3.one;

            if (grayCover != null)
            {
                grayCover.transform.localScale = grayOut ? Vector3.one : Vector3.zero;
                // Moving the cover to the last sibling draws it above the other children. The
                // selection mark is moved after it, so the mark ends up on top.
                grayCover.transform.SetAsLastSibling();
            }

            if (selectedMark != null)
            {
                selectedMark.localScale = selected ? Vector3.one : Vector3.zero;
                selectedMark.SetAsLastSibling();
            }

            if (valueIcon != null)
            {
                UpdateFrame(valueIcon.Rarity, valueObject.ShowRarity);
                UpdateAttribute(valueIcon.Attribute, valueObject.ShowAttribute);
            }

            // Level and rank start hidden and are shown only for the two data types handled below;
            // if the data were both types, the second block's values would win.
            level.transform.localScale = Vector3.zero;
            rank.transform.localScale = Vector3.zero;
            maxRank.transform.localScale = Vector3.zero;

            var lite = valueIcon as CardThumbnailLite;
            if (lite != null)
            {
                level.transform.localScale = valueObject.ShowLevel ? Vector3.one : Vector3.zero;
                level.text = LocaleDM.GetText("common", "ui_View_Common_Card_CardThumbnailBase_1", lite.Level);
                // Rank shows for a grade above zero that is not the max, and the separate max
                // badge replaces it at max grade; grade 0 shows neither.
                rank.transform.localScale = valueObject.ShowRank && !lite.IsMaxGrade && lite.Grade > 0 ? Vector3.one : Vector3.zero;
                rankText.text = LocaleDM.GetText("common", "ui_View_Common_Card_CardThumbnailBase_2", lite.Grade);
                maxRank.transform.localScale = valueObject.ShowRank && lite.IsMaxGrade ? Vector3.one : Vector3.zero;
            }

            var thumbnail = valueIcon as Penguin.DM.CardThumbnail;
            if (thumbnail != null)
            {
                level.transform.localScale = valueObject.ShowLevel ? Vector3.one : Vector3.zero;
                level.text = LocaleDM.GetText("common", "ui_View_Common_Card_CardThumbnailBase_3", thumbnail.Level);
                rank.transform.localScale = valueObject.ShowRank && !thumbnail.IsMaxGrade && thumbnail.Grade > 0 ? Vector3.one : Vector3.zero;
                rankText.text = LocaleDM.GetText("common", "ui_View_Common_Card_CardThumbnailBase_4", thumbnail.Grade);
                maxRank.transform.localScale = valueObject.ShowRank && thumbnail.IsMaxGrade ? Vector3.one : Vector3.zero;
            }
        }

        protected override void OnAwake()
        {
            if (grayCover != null)
            {
                grayCover.color = UIColor.ColorType.DisableGray.GetColor();
            }

            button.AddEvent(InputEventType.OnClick, OnClick);
            button.AddEvent(InputEventType.OnLongPress, OnLongPress);
        }

        protected void UpdateFrame(CardRarity rarity, bool showRarity)
        {
            // All frames are hidden first, so only one remains visible, or none when showRarity is
            // false.
            for (int i = 0; i < rarityFrames.Length; ++i)
            {
                rarityFrames[i].transform.localScale = Vector3.zero;
            }

            if (!showRarity)
            {
                return;
            }

            switch (rarity)
            {
                // Indexes 3 to 0 map UltraRare, SuperRare, Rare and everything else, so
                // rarityFrames needs four entries.
                case CardRarity.UltraRare:
                    rarityFrames[3].transform.localScale = Vector3.one;
                    break;
                case CardRarity.SuperRare:
                    rarityFrames[2].transform.localScale = Vector3.one;
                    break;
                case CardRarity.Rare:
                    rarityFrames[1].transform.localScale = Vector3.one;
                    break;
                default:
                    rarityFrames[0].transform.localScale = Vector3.one;
                    break;
            }
        }

        protected void UpdateAttribute(LiveAttribute attribute, bool showAttribute)
        {
            HideAttribute();

            if (!showAttribute)
            {
                return;
            }

            switch (attribute)
            {
                case LiveAttribute.Attribute2:
                    attributes[1].transform.localScale = Vector3.one;
                    break;
                case LiveAttribute.Attribute3:
                    attributes[2].transform.localScale = Vector3.one;
                    break;
                // Attribute1 and any unlisted value share index 0.
                default:
                    attributes[0].transform.localScale = Vector3.one;
                    break;
            }
        }

        protected virtual void OnClick()
        {
        }

        protected virtual void OnLongPress()
        {
        }

        protected override void LoadSuccess(Action success, Texture2D[] texs) 
        {
            // The background takes the second texture only when more than one arrived; otherwise
            // it keeps its previous texture.
            if (background != null && texs.Length > 1)
            {
                background.texture = texs[1];
            }

            if (imageTrimInfo != null)
            {
                // Copying the material keeps this thumbnail's shader values from changing other
                // images that share the original material.
                image.material = Instantiate(image.material);
                image.texture = texs[0];
                image.material.SetFloat("_UIWidth", UIWidth);
                image.material.SetFloat("_UIHeight", UIHeight);
                // The shader receives the texture's pixel size alongside the UI size and the trim
                // position, scale and rotation, which together determine the crop shown.
                image.material.SetFloat("_TextureWidth", (float)image.texture.width);
                image.material.SetFloat("_TextureHeight", (float)image.texture.height);
                image.material.SetFloat("_PivotX", imageTrimInfo.PositionX);
                image.material.SetFloat("_PivotY", imageTrimInfo.PositionY);
                image.material.SetFloat("_Scale", imageTrimInfo.Scale);
                image.material.SetFloat("_Rotate", imageTrimInfo.Rotate);
            }

            // The base call sets the texture, wrap mode and alpha after the trimming setup.
            base.LoadSuccess(success, texs);
        }

        private void HideAttribute()
        {
            for (int i = 0; i < attributes.Length; ++i)
            {
                attributes[i].transform.localScale = Vector3.zero;
            }
        }
    }
}
