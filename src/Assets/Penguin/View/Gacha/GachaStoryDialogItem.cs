/*
 * Shows a gacha announcement dialog with a banner, a background image and scrolling body text
 * taken from a GachaStory. A caller builds the parameter memory with CreateDialogParameter, and
 * Setup reads the story back under the same key. LoadAssets starts async loads for whichever
 * textures have paths. OnOpen fills the text, sets its alignment, sizes the banner to the content
 * width and scrolls to the top.
 */
using Jackpot;
using Jigbox;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.GachaTopDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Gacha
{
    /// <summary>
    /// ガチャ告知詳細ダイアログ
    /// </summary>
    public class GachaStoryDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// パラメータ保持キー
        /// </summary>
        private static readonly string GachaStoryDetailKey = "GachaStoryDetail";

        /// <summary>
        /// ダイアログ属性
        /// </summary>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // The flags are combined bitwise, so the dialog gets the close button, the white
                // frame and the large horizontal layout together.
                return
                    CommonDialog.DialogAttribute.CloseButton |
                    CommonDialog.DialogAttribute.WhiteFrame |
                    CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        /// <summary>
        /// 背景の画像
        /// </summary>
        [SerializeField] private RawImage backgroundImage;

        /// <summary>
        /// スクロールビュー
        /// </summary>
        [SerializeField] private ScrollRect scrollView;

        /// <summary>
        /// バナー画像
        /// </summary>
        [SerializeField] private RawImage bannerImage;

        /// <summary>
        /// 本文のテキスト
        /// </summary>
        [SerializeField] private TextView bodyText;

        /// <summary>
        /// 価値オブジェクト
        /// </summary>
        private GachaStory valueObject;

        /// <summary>
        /// ダイアログに渡すパラメータを生成する
        /// </summary>
        /// <param name="valueObject">お知らせ価値オブジェクト</param>
        public static IMemory CreateDialogParameter(GachaStory valueObject)
        {
            var memory = new Memory();
            // This is the same key Setup reads, so a memory built here is what Setup expects.
            memory.Set(GachaStoryDetailKey, valueObject);
            return memory;
        }

        /// <summary>
        /// 背景画像とテキストをロード
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            var loadingList = new List<IAsyncOperation>();

            var bannerPath = valueObject.BannerPath;
            if (!string.IsNullOrEmpty(bannerPath))
            {
                // Each texture is assigned in its load callback, so the banner's RawImage texture
                // is left unset when its path is empty.
                loadingList.Add(AssetLoader.LoadAsync<Texture>(bannerPath, x => this.bannerImage.texture = x));
            }
     
            var backgroundPath = valueObject.BackgroundPath;
            if (!string.IsNullOrEmpty(backgroundPath))
            {
                loadingList.Add(AssetLoader.LoadAsync<Texture>(backgroundPath, x => this.backgroundImage.texture = x));
            }

            if (loadingList.Count == 0)
            {
                // Null signals that no loading is needed when both paths are empty.
                return null;
            }

            return new MixedAsyncOperation(loadingList.ToArray());
        }

        /// <summary>
        /// 事前になにかやりたいことがあればオーバーライド
        /// LoadAssets より前に呼ばれる。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Setup(IMemory parameter)
        {
            valueObject = parameter.Get<GachaStory>(GachaStoryDetailKey);
        }

        /// <summary>
        /// ダイアログオープン後処理
        /// </summary>
        public override void OnOpen()
        {
            bodyText.Text = valueObject.ContentDetail;
            // Alignment values other than these three leave the TextView's alignment unchanged.
            switch (valueObject.Alignment)
            {
                case TextHorizontalAlignment.Left:
                    bodyText.Alignment = Jigbox.TextView.TextAlign.Left;
                    break;
                case TextHorizontalAlignment.Center:
                    bodyText.Alignment = Jigbox.TextView.TextAlign.Center;
                    break;
                case TextHorizontalAlignment.Right:
                    bodyText.Alignment = Jigbox.TextView.TextAlign.Right;
                    break;
            }
            // Relies on the texture set by the LoadAssets callback; if none is present, the banner
            // is not resized.
            this.LayoutBannerImage();
            // In a Unity ScrollRect, 1 is the top, so the text opens scrolled to its start.
            this.scrollView.verticalNormalizedPosition = 1.0f;
        }

        private void LayoutBannerImage()
        {
            // Without a texture there is no width to scale against.
            if (this.bannerImage.texture == null)
            {
                return;
            }

            LayoutElement element = this.bannerImage.GetComponent<LayoutElement>();
            Vector2 size;

            // The banner fills the content width and keeps the texture's aspect ratio: a content
            // width of 800 and a 400x200 texture give scale 2 and a height of 400.
            size.x = this.scrollView.content.rect.width;

            float scale = size.x / this.bannerImage.texture.width;

            size.y = this.bannerImage.texture.height;
            size.y *= scale;

            // Preferred sizes on the LayoutElement are what a Unity layout group reads when
            // arranging the banner.
            element.preferredWidth = size.x;
            element.preferredHeight = size.y;
        }
    }
}
