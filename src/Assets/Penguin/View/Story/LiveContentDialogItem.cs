/*
 * Dialog body for unlocked story content that leads to a live performance. It fills title, message
 * and image the same way as the full-screen content dialog, and adds a custom button labelled from
 * the story locale table. Setup must run before Title is read, since the title comes from the
 * stored content.
 */
using Penguin.DM;
using static Penguin.DM.StoryDM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using UnityEngine.UI;
using Jackpot;

namespace Penguin.View.Story
{
    public class LiveContentDialogItem : CommonDialogItemBase
    {
        [UnityEngine.SerializeField] private RawImage image;
        [UnityEngine.SerializeField] private LocalizedText text;

        private StoryUnlockContent liveContent;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.YesButton |
                    CommonDialog.DialogAttribute.CustomButton |
                    CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        public override string Title
        {
            get { return this.liveContent.Title; }
        }

        public override string CustomButtonText
        {
            get { return LocaleDM.GetText("story", "ui_View_Story_LiveContentDialogItem_2"); }
        }

        public override void Setup(IMemory parameter)
        {
            base.Setup(parameter);

            this.liveContent = parameter.Get<StoryUnlockContent>(StorySubScene.UnlockContentDataKey);

            this.text.text = this.liveContent.Message;

            AssetLoader.LoadAsync<UnityEngine.Texture2D>(this.liveContent.ImageAssetPath,
                (asset) =>
                {
                    this.image.texture = asset;
                });
        }

        public override void OnCustom()
        {
            // The live-preparation scene load is requested before base.OnCustom runs, so the
            // transition starts ahead of the base button handling.
            Transition.LoadScene(SceneInfo.LivePrepare);

            base.OnCustom();
        }
    }
}
