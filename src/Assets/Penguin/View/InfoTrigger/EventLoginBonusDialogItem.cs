/*
 * Shows one or more event login bonus pages in a dialog, one page per entry in the reward's
 * EventLoginBonus list. Setup reads the reward and covers the dialog with an opaque white fade.
 * LoadAssets fetches a background texture for each page, the stamp effect and the item thumbnail
 * prefab. Opening builds the first page's stamp cells and fades in; the stamp effect then plays on
 * the received stamp and the tap button appears. Each tap fades out, rebuilds the next page and
 * fades in again, and a tap on the last page closes the dialog.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.InfoTrigger {
    public class EventLoginBonusDialogItem : InfoTriggerDialogItemBase {
        #region CONST
        /// <summary>
        /// Seconds per fade. After a fade-in, the stamp effect starts 0.5 seconds later and the tap
        /// button appears 2 seconds later.
        /// </summary>
        private static readonly float FadeTime = 0.4f;
        private static readonly float StampDelay = 0.5f;
        private static readonly float ScreenTouchDelay = 2.0f;

        /// <summary>
        /// Label position when both stamp rows are filled; the half value applies when only the
        /// bottom row is used.
        /// </summary>
        private static readonly Vector3 LabelPositionWithFullStamps = new Vector3(0.0f, 50.0f, 0.0f);
        private static readonly Vector3 LabelPositionWithHalfStamps = new Vector3(0.0f, -100.0f, 0.0f);
        #endregion


        #region PRIVATE
        [SerializeField]
        private RawImage background;

        [SerializeField]
        private GameObject bonusCellPrefab;

        [SerializeField]
        private Transform topContainer;

        [SerializeField]
        private Transform bottomContainer;

        [SerializeField]
        private SimpleButton tapScreenButton;

        [SerializeField]
        private GameObject tapScreenAnimatorObj;

        [SerializeField]
        private Transform tapScreenAnimatorRoot;

        [SerializeField]
        private Transform stampEffectContainer;

        [SerializeField]
        private Image fade;

        [SerializeField]
        private Transform descriptionLabel;

        private EntryPoint entryPoint;
        private GameObject stampEffectPrefab;
        private Animator stampEffect;
        private GameObject itemPrefab;
        private InfoTriggerDM.EventLoginBonusReward info;
        private EventLoginBonusItem receiveItem;
        /// <summary>
        /// Cells of the current page, destroyed by ClearContents.
        /// </summary>
        private List<GameObject> cellList = new List<GameObject>();
        private Jigbox.Tween.TweenSingle tweenFade = new Jigbox.Tween.TweenSingle();
        private Texture2D[] backgroundTextures;
        /// <summary>
        /// Position of the shown page in EventLoginBonus; it also indexes backgroundTextures.
        /// </summary>
        private int index;
        private Animator tapScreenAnimator;
        #endregion

        #region Override
        public override void Setup(Jackpot.IMemory parameter) {
            this.index = 0;
            this.info = parameter.Get<InfoTriggerDM.EventLoginBonusReward>(InfoTriggerDialogItemBase.InfoParamKey);
            this.tapScreenButton.gameObject.SetActive(false);
            // One animator instance is created per setup and destroyed in OnClose.
            this.tapScreenAnimator = Instantiate(this.tapScreenAnimatorObj, this.tapScreenAnimatorRoot).GetComponent<Animator>();
            // Starting fully opaque hides the dialog until the first fade-in.
            this.fade.color = Color.white;
            this.fade.enabled = true;
        }

        public override IAsyncOperation LoadAssets() {
            var operations = new List<IAsyncOperation>();

            operations.Add(AssetLoader.LoadAllAsync<Texture2D>(this.info.EventLoginBonus.Select(x => x.BackgroundAssetPath).ToArray(), new System.Action<Texture2D[]>((texures) => {
                this.backgroundTextures = texures;
            })));

            operations.Add(AssetLoader.LoadAsync<GameObject>(LoginBonusDM.EventLoginBonusStampEffectPath, new System.Action<UnityEngine.GameObject>((prefab) => {
                this.stampEffectPrefab = prefab;
                // The single effect instance is reused across pages and stays hidden until a stamp
                // plays.
                this.stampEffect = GameObject.Instantiate<GameObject>(this.stampEffectPrefab).GetComponent<Animator>();
                this.stampEffect.transform.SetParent(this.stampEffectContainer, false);
                this.stampEffect.gameObject.SetActive(false);
            })));

            operations.Add(AssetLoader.LoadAsync<GameObject>(AssetPath.ItemThumbnailPath, new System.Action<UnityEngine.GameObject>((prefab) => {
                this.itemPrefab = prefab;
            })));

            return new MixedAsyncOperation(operations.ToArray());
        }

        public override void OnOpen() {
            this.SetupContents();
            this.FadeAnimation(true, this.PlayStampEffect);
        }

        public override void OnClose() {
            this.ClearContents();
            // The stamp effect and tap animator instances are destroyed here; the cells are
            // destroyed by ClearContents.
            GameObject.Destroy(this.stampEffect.gameObject);
            this.stampEffect = null;
            if (null != this.tapScreenAnimator) {
                GameObject.Destroy(this.tapScreenAnimator.gameObject);
            }
        }

        protected override void OnAwake() {
            // The tap handler is bound once, on awake.
            this.tapScreenButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OnTapScreen);
        }
        #endregion
        
        private void SetupContents() {
            // The same index selects the page data and the texture loaded from that page's
            // background path.
            var bonus = this.info.EventLoginBonus[this.index];
            this.background.texture = this.backgroundTextures[this.index];
            var stamps = bonus.StampList as List<LoginBonusDM.EventLoginBonusStamp>;
            // More than seven stamps split into two rows, with any odd extra in the bottom row: 9
            // stamps give half 4, so 4 go on top and 5 below. Seven or fewer all go in the bottom
            // row.
            if (stamps.Count > 7) {
                var half = stamps.Count / 2;
                this.SetupStamp(this.topContainer, stamps.GetRange(0, half));
                this.SetupStamp(this.bottomContainer, stamps.GetRange(half, stamps.Count - half));
                this.descriptionLabel.localPosition = EventLoginBonusDialogItem.LabelPositionWithFullStamps;
            }
            else {
                this.SetupStamp(this.bottomContainer, stamps);
                this.descriptionLabel.localPosition = EventLoginBonusDialogItem.LabelPositionWithHalfStamps;
            }
            // 効果音を鳴らす
            SingletonMonoBehaviour<Sound>.Instance.Play(this.info.OpenSE);
        }

        private void SetupStamp(Transform container, List<LoginBonusDM.EventLoginBonusStamp> stamps) {
            for (int i = 0, iLen = stamps.Count; i < iLen; ++i) {
                var cell = GameObject.Instantiate<GameObject>(this.bonusCellPrefab);
                cell.transform.SetParent(container, false);
                cell.SetActive(true);
                this.cellList.Add(cell);
                var view = cell.GetComponent<EventLoginBonusItem>();
                view.Setup(stamps[i], this.itemPrefab, this.stampEffectPrefab);
                // If several stamps have Receive status, the last one becomes the target of the
                // stamp effect.
                if (LoginBonusStatus.Receive == stamps[i].Status) {
                    this.receiveItem = view;
                }
            }
            // Rebuilds the container's layout immediately instead of waiting for the normal layout
            // pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(container as RectTransform);
        }

        private void OnTapScreen() {
            // The index advances before the comparison. With 3 pages, the first two taps move to
            // pages 1 and 2, and the third tap closes the dialog. Clickable is turned off so
            // repeated taps cannot start another transition; PlayStampEffect turns it back on.
            if (++this.index < this.info.EventLoginBonus.Count) {
                this.tapScreenButton.Clickable = false;
                this.FadeAnimation(false, () => {
                    this.ClearContents();
                    this.SetupContents();
                    this.FadeAnimation(true, this.PlayStampEffect);
                });
            }else {
                this.dialogBase.Close();
            }
        }

        private void ClearContents() {
            foreach(var cell in this.cellList) {
                GameObject.Destroy(cell);
            }
            this.cellList.Clear();
            if (null != this.stampEffect) {
                this.stampEffect.gameObject.SetActive(false);
            }
            this.tapScreenButton.gameObject.SetActive(false);
        }

        private void FadeAnimation(bool fadeIn, System.Action callback = null) {
            // The image is reset to transparent white and enabled before the tween writes its
            // first value.
            var color = Color.white;
            color.a = 0f;
            this.fade.color = color;
            this.fade.enabled = true;
            // Killing the previous tween stops two fades from writing the color at the same time.
            this.tweenFade.Kill();
            this.tweenFade = new Jigbox.Tween.TweenSingle();
            // A fade-in runs alpha from 1 to 0 and a fade-out from 0 to 1, each over FadeTime.
            this.tweenFade.Begin = fadeIn ? 1f : 0f;
            this.tweenFade.Final = fadeIn ? 0f : 1f;
            this.tweenFade.Duration = EventLoginBonusDialogItem.FadeTime;
            this.tweenFade.OnUpdate((c) => {
                color.a = c.Value;
                if (null != this.fade) {
                    this.fade.color = color;
                }
            });
            // The image is disabled when any fade ends, before the callback runs. The null checks
            // cover an image destroyed mid-fade.
            this.tweenFade.OnComplete((c) => {
                if (null != this.fade) {
                    this.fade.enabled = false;
                }
                callback.NullSafeInvoke();
            });
            this.tweenFade.Start();
        }

        private void PlayStampEffect() {
            // Both delays start together, so the tap button appears 1.5 seconds after the stamp
            // effect.
            Jackpot.Scheduler.DelaySeconds(EventLoginBonusDialogItem.StampDelay, () => {
                this.stampEffect.transform.position = receiveItem.StampEffectPosition;
                this.stampEffect.gameObject.SetActive(true);
                this.stampEffect.Play("on");
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonLoginBonusStamp));
            });
            Jackpot.Scheduler.DelaySeconds(EventLoginBonusDialogItem.ScreenTouchDelay, () => {
                this.tapScreenButton.gameObject.SetActive(true);
                this.tapScreenButton.Clickable = true;
                this.tapScreenAnimator.SetTrigger("framed");
            });

        }
    }
}
