/*
 * Dialog body showing one unlocked story content item as a large image with its message and a
 * single Yes button. Setup reads the content from the parameter memory under the story scene's
 * unlock-content key; Title reads that content, so Setup must run before Title is used.
 */
using static Penguin.DM.StoryDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine.UI;
using Jackpot;

namespace Penguin.View.Story
{
    public class FullScreenImageContentDialogItem : CommonDialogItemBase
    {
        [UnityEngine.SerializeField] private RawImage image;
        [UnityEngine.SerializeField] private LocalizedText text;

        private StoryUnlockContent fullScreenImageContent;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        public override string Title
        {
            get { return this.fullScreenImageContent.Title; }
        }

        public override void Setup(IMemory parameter)
        {
            base.Setup(parameter);

            this.fullScreenImageContent = parameter.Get<StoryUnlockContent>(StorySubScene.UnlockContentDataKey);

            this.text.text = this.fullScreenImageContent.Message;

            // The texture is assigned only when the load callback fires, so the image stays empty
            // until the asset arrives.
            AssetLoader.LoadAsync<UnityEngine.Texture2D>(this.fullScreenImageContent.ImageAssetPath,
                (asset) =>
                {
                    this.image.texture = asset;
                });
        }
    }
}
