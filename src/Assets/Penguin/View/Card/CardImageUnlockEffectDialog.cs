/*
 * Dialog that stages a card image unlock. Open stores the content and an optional callback in the
 * request parameters, and OnCreate reads the content back. LoadAssets loads the card prefab, the
 * effect prefab and both unlock sprites in parallel, and OnOpen hands them to the effect. The card
 * with the new image is rendered offscreen so that its render texture can serve as one of the
 * effect's textures. On open the sprite fades to opaque, then the effect is shown and played by
 * rarity while the fade lifts; a tap closes the dialog, stops the sound and invokes the callback.
 */
using System.Collections.Generic;
using Jigbox.Components;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Card
{
    public class CardImageUnlockEffectDialog : Base
    {
        [SerializeField]
        private SimpleButton tapArea;

        private static readonly string UnlockContentKey = "UnlockContent";
        private static readonly string CallbackKey = "CallbackKey";
        /// <summary>
        /// The effect is placed under this dialog at 64 times unit scale.
        /// </summary>
        private static readonly Vector3 EffectScale = Vector3.one * 64f;

        private DM.ContentBoardDM.CardImageContent unlockContent;
        private CardImageUnlockEffect effectObject;

        private Texture2D idolImage;
        private UIOffscreenRendering afterCard;
        private Common.Card.Card afterCardObject;

        private Texture2D beforeTexture;
        private Texture2D afterTexture;
        private static readonly Vector2 CardSize = new Vector2(450f, 630f);

        [SerializeField]
        private SpriteRenderer fadeSprite;

        private ITween<float> fadeInTween;
        private ITween<float> fadeOutTween;

        protected override bool BackgroundBlur { get { return false; } }

        public static void Open(DM.ContentBoardDM.CardImageContent unlockContent, System.Action callback = null)
        {
            var prefab = AssetLoader.Load<GameObject>(AssetPath.CardImageUnlockEffectDialogPath);
            var memory = new Jackpot.Memory();
            memory.Set<DM.ContentBoardDM.CardImageContent>(UnlockContentKey, unlockContent);
            memory.Set<System.Action>(CallbackKey, callback);
            Base.SuspendOrOpen(prefab, memory);
        }

        protected override void OnAwake()
        {
            tapArea.DisableColor = Color.white;
            tapArea.AddEvent(InputEventType.OnClick, Close);

            var fadeTime = 0.5f;
            // fadeInTween lowers the sprite alpha from 1 to 0 and fadeOutTween below raises it
            // from 0 to 1, each over fadeTime seconds.
            fadeInTween = new TweenSingle().FromTo(0f, 1f, fadeTime);
            fadeInTween.OnUpdate(t =>
            {
                var color = fadeSprite.color;
                color.a = 1f - t.Value;
                fadeSprite.color = color;
            });

            fadeOutTween = new TweenSingle().FromTo(0f, 1f, fadeTime);
            fadeOutTween.OnUpdate(t =>
            {
                var color = fadeSprite.color;
                color.a = t.Value;
                fadeSprite.color = color;
            });
        }

        protected override void OnCreate()
        {
            unlockContent = Request.Parameters.Get<DM.ContentBoardDM.CardImageContent>(UnlockContentKey);
        }

        protected override IAsyncOperation LoadAssets()
        {
            IAsyncOperation opCard = AssetLoader.LoadAsync<GameObject>(AssetPath.CardPath, prefab =>
            {
                // The card instance is wrapped in offscreen rendering at CardSize (450 × 630), and
                // afterCard's RenderTexture is passed to the effect in OnOpen.
                var obj = Instantiate(prefab);
                var obj2 = obj.GetComponent<Common.Card.Card>();
                obj2.SetCardImage(unlockContent.ImageAfter);

                afterCard = UIOffscreenRendering.Create(obj2.gameObject, CardSize);

                obj2.SetParentSize();
            });

            IAsyncOperation opEffect = AssetLoader.LoadAsync<CardImageUnlockEffect>(DM.ContentBoardDM.CardStepUpEffectPath, prefab =>
            {
                effectObject = Instantiate(prefab);
                var trans = effectObject.transform;
                trans.SetParent(this.transform, false);
                trans.localScale = EffectScale;
                trans.localPosition = Vector3.zero;
                // Moves the effect and all its children to the "UIEffect" layer.
                ViewUtility.SetLayerRecursively(effectObject.gameObject, LayerMask.NameToLayer("UIEffect"));

                // Kept hidden until the opening fade completes in OnOpen.
                effectObject.gameObject.SetActive(false);
            });

            IAsyncOperation opBeforeTexture = AssetLoader.LoadAsync<Sprite>(unlockContent.UnlockBeforePath, image =>
            {
                beforeTexture = image.texture;
            });
            IAsyncOperation opAfterTexture = AssetLoader.LoadAsync<Sprite>(unlockContent.UnlockAfterPath, image =>
            {
                afterTexture = image.texture;
            });

            // Groups the four loads; every field that OnOpen reads is set in one of their
            // callbacks.
            return new MixedAsyncOperation(new[] {
                opCard, opEffect, opBeforeTexture, opAfterTexture
            });
        }

        protected override void OnOpen()
        {
            effectObject.Setup(
                beforeTexture,
                afterTexture,
                afterCard.RenderTexture,
                unlockContent.UnlockVoice,
                unlockContent.UnlockIdolBeforeOffsetX,
                unlockContent.UnlockIdolBeforeOffsetY,
                unlockContent.UnlockIdolBeforeRotationDegree,
                unlockContent.UnlockIdolBeforeScale,
                unlockContent.UnlockIdolAfterOffsetX,
                unlockContent.UnlockIdolAfterOffsetY,
                unlockContent.UnlockIdolAfterRotationDegree,
                unlockContent.UnlockIdolAfterScale);

            // The sprite first fades to opaque, and only then is the effect enabled and played as
            // the fade lifts, so the switch happens behind the cover.
            fadeOutTween.OnComplete(t =>
            {
                fadeInTween.Start();
                effectObject.gameObject.SetActive(true);

                // The mapped value is the Animator trigger name passed to Play; a rarity outside
                // these three entries makes the lookup throw KeyNotFoundException.
                var rarityMap = new Dictionary<DM.Dbapi.CardRarity, string>()
                {
                    { DM.Dbapi.CardRarity.Rare, "r" },
                    { DM.Dbapi.CardRarity.SuperRare, "sr" },
                    { DM.Dbapi.CardRarity.UltraRare, "ur" },
                };
                var rarity = rarityMap[unlockContent.ImageAfter.Rarity];
                effectObject.Play(rarity);

                SingletonMonoBehaviour<Sound>.Instance.Play(unlockContent.UnlockSe);
            });
            fadeOutTween.Start();
        }

        protected override void OnClose()
        {
            // Stops the unlock sound started in OnOpen before the caller's callback runs.
            SingletonMonoBehaviour<Sound>.Instance.Stop(unlockContent.UnlockSe, false);

            var callback = Request.Parameters.Get<System.Action>(CallbackKey);
            callback.NullSafeInvoke();

            // Killing both tweens keeps a fade still in progress from writing to the sprite after
            // close.
            fadeInTween.Kill();
            fadeOutTween.Kill();
        }

        protected override void OnFinish()
        {
            // The offscreen card created in LoadAssets is finalized here, at the dialog's end.
            afterCard.Finalize();
        }
    }
}
