/*
 * Card menu sub-scene. BindEntryPoint shows the entry point's Live2D render texture and connects
 * six buttons, each loading a different sub-scene with null parameters. LoadDM completes only once
 * the level-up campaign list has been fetched and given to the badge, so the badge is set up
 * before OnLoad starts its animation. OnLoad then plays a login voice motion if no motion is
 * already playing.
 */
using UnityEngine;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Scroll;
using UnityEngine.UI;

namespace Penguin.View.Card
{
    public class CardTop : SubSceneBase
    {
        [SerializeField]
        private RawImage live2dImage;

        [SerializeField]
        private SimpleButton deckEditButton;

        [SerializeField]
        private SimpleButton powerupButton;

        [SerializeField]
        private SimpleButton luckupButton;

        [SerializeField]
        private SimpleButton cardListButton;

        [SerializeField]
        private SimpleButton contentBoardButton;

        [SerializeField]
        private SimpleButton medalExchangeButton;

        [SerializeField]
        private PowerupCampaignBadge campaignBadge;

        private EntryPoint entryPoint;

        public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;
            // The Live2D view's RenderTexture is read only once, here, so it must already exist
            // when BindEntryPoint is called.
            live2dImage.texture = this.entryPoint.Live2DView.RenderTexture;
            // The lambdas capture the entryPoint parameter, which is the same object as the field;
            // every button passes true as the second argument.
            deckEditButton.AddEvent(InputEventType.OnClick,
                () => entryPoint.LoadSubScene(
                    new SubScene(SubSceneInfo.DeckEdit, null), true));
            powerupButton.AddEvent(InputEventType.OnClick,
                () => entryPoint.LoadSubScene(
                    new SubScene(SubSceneInfo.PowerupBaseCardSelect, null), true));
            luckupButton.AddEvent(InputEventType.OnClick,
                () => entryPoint.LoadSubScene(
                    new SubScene(SubSceneInfo.GradeupBaseCardSelect, null), true));
            cardListButton.AddEvent(InputEventType.OnClick,
                () => entryPoint.LoadSubScene(
                    new SubScene(SubSceneInfo.CardList, null), true));
            contentBoardButton.AddEvent(InputEventType.OnClick,
                () => entryPoint.LoadSubScene(
                    new SubScene(SubSceneInfo.ContentBoardSelect, null), true));
            medalExchangeButton.AddEvent(InputEventType.OnClick,
                () => entryPoint.LoadSubScene(
                    new SubScene(SubSceneInfo.MedalExchange, null), true));
        }

        public override ICompleter LoadDM()
        {
            // complete is called only inside the fetch callback, so the Completer stays pending
            // until the campaign list arrives.
            return new Completer(complete =>
            {
                CardLevelupDM.FetchCardLevelUpCampaignList(campaignList =>
                {
                    campaignBadge.Setup(campaignList);
                    complete();
                });
            });
        }

        public override void OnLoad()
        {
            // The badge was set up in LoadDM; its animation starts on every load of this
            // sub-scene.
            campaignBadge.StartAnimation();

            // 画面を表示した時にセリフをしゃべっていない履歴の場合は、セリフをしゃべる
            if (!entryPoint.Live2DView.IsPlayingAnyMotion)
            {
                entryPoint.Live2DView.PlayAsync(DM.CardLive2DDM.GetLoginVoiceMotion());
            }
        }
    }
}
