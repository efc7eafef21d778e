/*
 * Displays one album card as a scroll-list cell. A bound adaptor supplies the card's value object.
 * OnUpdateCell shows the number and switches between the blank and content nodes by ownership.
 * Only owned cards get a frame, an attribute and their thumbnail and background images. Clicks
 * play a select sound and are passed to the adaptor. RebindAdaptor must run before OnUpdateCell,
 * which reads the adaptor without a null check.
 */
using System;
using Penguin.DM;
using static Penguin.DM.AlbumDM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Common.Card
{
    public class AlbumThumbnail : CardThumbnailBase, ICell
    {
        [SerializeField]
        private LocalizedText noText;

        /// <summary>
        /// Set by RebindAdaptor and null until the first call, which is why OnClick checks it
        /// before use.
        /// </summary>
        private CellAdaptor<AlbumCardThumbnail> adaptor;

        /// <summary>
        /// セルで使われている物と同じアダプタをバインドします
        /// </summary>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // 今までのアダプタを解除
            if (this.adaptor != null)
            {
                // Turns off events on the previously bound adaptor so that only the new adaptor
                // drives this cell.
                this.adaptor.SetCellEventEnabled(false);
            }

            // アダプタを正常に再割り当て
            this.adaptor = adaptor as CellAdaptor<AlbumCardThumbnail>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {
            // バインドしたアダプタのバリューオブジェクトから、アルバム用カードサムネイルを取得して表示
            var thumbnail = this.adaptor.ValueObject;
            noText.text = thumbnail.AlbumNo;
            blankNode.SetActive(!thumbnail.Owned);
            contentNode.SetActive(thumbnail.Owned);

            // Unowned cards stop here and show only the blank node and the album number.
            if (!thumbnail.Owned)
            {
                return;
            }

            // 枠とレアリティアイコンの色を更新
            UpdateFrame(thumbnail.Rarity, true);

            // 所持アイドルの場合は、所持しているカードの属性を表示
            UpdateAttribute(thumbnail.Attribute, true);

            // 画像のロード
            SetImage(thumbnail);
        }

        /// <summary>
        /// 画像をセットする
        /// </summary>
        /// <param name="thumbnail">画像セットに使用するサムネイル</param>
        /// <param name="isShowNoText">初期状態でNoテキストの表示を許可するかどうか</param>
        public void SetImage(AlbumCardThumbnail thumbnail, bool isShowNoText = true)
        {
            // 親から受け取った表示全般のコントロール
            noText.gameObject.SetActive(isShowNoText);

            // Both the card thumbnail and its background are loaded in one call.
            LoadImages(new string[]{
                thumbnail.ThumbnailAssetPath,
                thumbnail.ThumbnailBackgroundAssetPath,
            });
        }

        protected override void OnClick()
        {
            var cueInfo = SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect);
            SingletonMonoBehaviour<Sound>.Instance.Play(cueInfo);

            // The sound plays on every click, but the click is forwarded only when an adaptor is
            // bound.
            if (adaptor != null)
            {
                adaptor.InvokeClickEvent();
            }
        }
    }
}
