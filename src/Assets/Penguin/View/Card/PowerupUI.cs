/*
 * Holds the parts of a card power-up screen: a value that wraps either a card or an exp item, a
 * one-shot effect that plays power-up, level-up and skill-level-up animations around a card, and a
 * list cell that shows a PowerupObject as a card or item thumbnail. PowerupEffect is configured
 * through CreateParameter, whose keys OnSetup reads back. LoadAssets then chooses prefab paths
 * from those flags, and SetupEffects instantiates the prefabs inactive in the same index order.
 * OnStartEffect activates them, some after a delay; OnUpdate starts a timed auto-close once no
 * active animator is still playing, and OnCloseEffect returns the card to its original parent.
 * PowerupItemCell takes its display state and click callback from a SelectableAdaptor bound
 * through RebindAdaptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Effect;
using Penguin.View.Common.Item;
using Penguin.View.Common.Scroll;
using UnityEngine;
using CardThumbnail = Penguin.View.Common.Card.CardThumbnail;

namespace Penguin.View.Card
{
    /// <summary>
    /// 強化素材のオブジェクト.
    /// </summary>
    public class PowerupObject
    {
        /// <summary>
        /// Each constructor sets only one of Card and Item.
        /// </summary>
        public Penguin.View.Common.Card.CardThumbnailObject Card;

        public Penguin.DM.ICardExpItem Item;

        public int ObjectId
        {
            get
            {
                // Uses the card id when a card is present, and the item master id otherwise.
                return Card != null ? Card.Data.CardId : Item.CardExpItemMasterId;
            }
        }

        /// <summary>
        /// Shown on item thumbnails; OnUpdateCell also passes whether it is above zero.
        /// </summary>
        public int Amount { get; set; }

        public PowerupObject(Penguin.View.Common.Card.CardThumbnailObject card)
        {
            this.Card = card;
        }

        public PowerupObject(Penguin.DM.ICardExpItem item)
        {
            this.Item = item;
        }
    }

    public class PowerupEffect : UISimpleEffectBase
    {
        /// <summary>
        /// These Memory keys are shared by CreateParameter, which writes them, and OnSetup, which
        /// reads them.
        /// </summary>
        private static readonly string CardKey = "Card";

        private static readonly string LevelUpKey = "LevelUpKey";

        private static readonly string SkillLevelUpKey = "SkillLevelUpKey";

        private Animator[] effectAnimators;

        private RectTransform cardRectTransform;

        private bool isLevelup = false;

        private bool isSkillLevelup = false;

        private List<GameObject> effectObjects = new List<GameObject>();

        private Transform cardDefaultParent;

        public override bool BackgroundBlur {
            get {
                return false;
            }
        }

        // Se基底.
        protected override Penguin.DM.SoundCueInfo EffectSE {
            get {
                return Penguin.DM.CardLevelupDM.QueInfoPowerupEffect;
            }
        }

        // VoiceSE基底.
        protected override float SystemVoicePlayDelayTime {
            get {
                return 0.4f;
            }
        }

        public static IMemory CreateParameter(RectTransform cardTransform, Penguin.DM.SoundCueInfo levelUpVoice, bool isLevelup, bool isSkillLevelup)
        {
            var parameter = new Memory();
            parameter.Set(CardKey, cardTransform);
            parameter.Set(Penguin.View.Common.Effect.UISimpleEffectBase.SystemVoiceKey, levelUpVoice);
            parameter.Set(PowerupEffect.LevelUpKey, isLevelup);
            parameter.Set(PowerupEffect.SkillLevelUpKey, isSkillLevelup);
            return parameter;
        }

        /// <summary>
        /// Relies on the flags set by OnSetup. Paths are ordered as the power-up effect first, then
        /// the level-up paths, then the skill paths, and SetupEffects indexes the prefabs on that
        /// order.
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            var paths = new List<string>();
            paths.Add(Penguin.DM.CardLevelupDM.PowerupEffectPath);
            if (isLevelup)
            {
                paths.AddRange(Penguin.DM.CardLevelupDM.LevelupEffectPaths);
            }

            if (isSkillLevelup)
            {
                paths.AddRange(Penguin.DM.CardLevelupDM.SkillLevelupEffectPaths);
            }

            return AssetLoader.LoadAllAsync<GameObject>(paths.ToArray(), (GameObject[] prefabs) => {
                SetupEffects(prefabs);
            }, null);
        }

        /// <summary>
        /// skillScheduler holds the most recent delayed activation; autoClose is non-null while the
        /// close coroutine is waiting.
        /// </summary>
        private Jackpot.IScheduler skillScheduler;
        private UnityEngine.Coroutine autoClose;

        protected override void OnCloseEffect()
        {
            // カードをリストに戻す.
            cardRectTransform.SetParent(cardDefaultParent, true);
            // worldPositionStays = true keeps the card where it is on screen while it moves back
            // under its list parent.
            FitPositionZ(cardRectTransform);

            // 表情から戻す.
            foreach (var item in this.effectObjects)
            {
                // Sends "off" to every effect, including ones whose delayed activation has not
                // fired yet.
                item.GetComponent<Animator>().SetTrigger("off");
            }

            if (skillScheduler != null)
            {
                // Ends the pending delayed activation that the field still references.
                skillScheduler.Finish();
                skillScheduler = null;
            }
            
            if (autoClose != null)
            {
                // Stops the coroutine but leaves the field set.
                StopCoroutine(autoClose);
            }
        }

        protected override void OnSetup(IMemory parameter)
        {
            this.cardRectTransform = parameter.Get<RectTransform>(CardKey);
            this.isLevelup = parameter.Get<bool>(LevelUpKey);
            this.isSkillLevelup = parameter.Get<bool>(SkillLevelUpKey);
            // Remembered so that OnCloseEffect can return the card.
            this.cardDefaultParent = this.cardRectTransform.parent;

            // Screen taps stay off until 0.1 s after OnStartEffect.
            this.dialogBase.SetTapScreenEnabled(false);
        }

        protected override void OnStartEffect()
        {
            for (int i = 0; i < effectObjects.Count; i++)
            {
                // The first three objects start at once and later ones after 1 s. With both flags
                // that means six objects: the three level-up ones now and the three skill ones
                // later. With skill alone, all three start at once.
                if (i < 3)
                {
                    effectObjects[i].SetActive(true);
                }
                else
                {
                    // The loop variable is shared across iterations, so the lambda needs this
                    // per-iteration copy.
                    int index = i;
                    // Each delayed object gets its own 1 s timer, and the field keeps only the
                    // most recent one.
                    skillScheduler = Scheduler.DelaySeconds(1f, () => {
                        effectObjects[index].SetActive(true);
                        skillScheduler = null;
                    });
                }
            }

            // Taken from every object, but OnUpdate ignores animators that are not yet active.
            effectAnimators = effectObjects.Select(eo => eo.GetComponent<Animator>()).ToArray();

            Scheduler.DelaySeconds(0.1f, () => { dialogBase.SetTapScreenEnabled(true); });
        }

        protected override void OnUpdate()
        {
            if (effectAnimators == null || effectAnimators.Length == 0)
            {
                return;
            }

            // Counts active animators whose time is still below the length of their first clip.
            // When none remain, AutoClose is started once, so objects still waiting on the 1 s
            // delay do not hold the effect open.
            if (autoClose == null && effectAnimators.Count(animator => animator.isActiveAndEnabled && animator.GetTime() < animator.GetCurrentAnimatorClipInfo(0)[0].clip.length) == 0)
            {
                autoClose = StartCoroutine(AutoClose());
            }
        }

        /// <summary>
        /// カードや表情などの演出エフェクトを展開.
        /// </summary>
        private void SetupEffects(GameObject[] prefabs)
        {
            // The card's world position before resizing and repositioning; front effects are
            // placed here.
            var cardPosition = this.cardRectTransform.position;

            // カード演出のやつ.
            this.cardRectTransform.sizeDelta = this.cardRectTransform.sizeDelta * this.cardRectTransform.localScale.x;
            SetUIEffectObject(this.cardRectTransform.gameObject, true);
            FitPositionFromScale(this.cardRectTransform);
            FitPositionZ(this.cardRectTransform.transform);

            // 通常パワーアップは専用演出を再生する.
            if (!isLevelup && !isSkillLevelup)
            {
                // A plain power-up uses only prefabs[0].
                GameObject effectPrefab = GameObject.Instantiate(prefabs[0]);
                SetUIEffectObject(effectPrefab, false);
                effectPrefab.transform.SetAsFirstSibling();
                effectPrefab.transform.position = this.cardRectTransform.position;
                FitPositionZ(effectPrefab.transform);
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);
            }
        
            // レベルアップ演出.
            if (isLevelup)
            {
                GameObject effectPrefab;

                // 球.
                effectPrefab = GameObject.Instantiate(prefabs[1]);
                SetUIEffectObject(effectPrefab, false);
                effectPrefab.transform.position = this.cardRectTransform.position;
                FitPositionZ(effectPrefab.transform);
                effectPrefab.transform.SetAsFirstSibling();
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);

                // 前景エフェクト.
                effectPrefab = GameObject.Instantiate(prefabs[2]);
                SetFrontEffectObject(effectPrefab, false);
                effectPrefab.transform.position = cardPosition;
                FitPositionZ(effectPrefab.transform);
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);

                // 表情.
                effectPrefab = GameObject.Instantiate(prefabs[3]);
                SetUIEffectObject(effectPrefab, false);
                // Fixed local offset from the effect's parent.
                effectPrefab.transform.localPosition = new Vector3(-156f, 158f, 0f); 
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);
            }

            // スキルレベル演出.
            if (isSkillLevelup)
            {
                // Skill indices shift by three when the level-up prefabs come first: 4–6 with
                // level-up, 1–3 without it.
                GameObject effectPrefab = GameObject.Instantiate(prefabs[isLevelup ? 4 : 1]);
                SetUIEffectObject(effectPrefab, false);
                effectPrefab.transform.position = cardRectTransform.position;
                FitPositionZ(effectPrefab.transform);
                effectPrefab.transform.SetAsFirstSibling();
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);

                effectPrefab = GameObject.Instantiate(prefabs[isLevelup ? 5 : 2]);
                SetFrontEffectObject(effectPrefab, false);
                effectPrefab.transform.position = cardPosition;
                FitPositionZ(effectPrefab.transform);
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);

                effectPrefab = GameObject.Instantiate(prefabs[isLevelup ? 6 : 3]);
                SetUIEffectObject(effectPrefab, false);
                effectPrefab.transform.localPosition = new Vector3(-156f, -154f, 0f);
                effectPrefab.SetActive(false);
                this.effectObjects.Add(effectPrefab);
            }
        }

        /// <summary>
        /// アニメーション終了を検知してクローズを行う.
        /// </summary>
        private System.Collections.IEnumerator AutoClose()
        {
            // Waits 0.5 s, then clears the field before closing.
            yield return new WaitForSeconds(0.5f);
            autoClose = null;

            // Unity's overloaded null check also catches an effect or dialog that was destroyed
            // during the wait.
            if (this != null && this.dialogBase != null)
            {
                this.dialogBase.CloseImmediately();
            }
        }
    }

    /// <summary>
    /// 素材アイテムセル.
    /// </summary>
    public class PowerupItemCell : ViewBase, ICell, IRefreshEvent
    {
        // アイテム取得コールバック.
        public static readonly string ClickCallbackKey = "ItemClickCallback";

        /// <summary>
        /// Parent for both the card thumbnail and the item thumbnail.
        /// </summary>
        [SerializeField]
        private Transform thumbnailContainer;

        [SerializeField]
        private SimpleButton button;

        // カードサムネイル.
        private CardThumbnail card;

        // アイテムサムネイル.
        private ItemElement item;

        // このセルが持つアダプタ.
        private SelectableAdaptor<PowerupObject> adaptor;

        /// <summary>
        /// Read from the adaptor's parameters; the bool is true for a long press.
        /// </summary>
        private Action<IAdaptor, GameObject, bool> onCellClick;

        /// <summary>
        /// If both Card and Item were set, the item would win because it is applied last. Gray-out
        /// and selection are always off here.
        /// </summary>
        public void ApplyValueObject(PowerupObject valueObject)
        {
            if (valueObject.Card != null)
            {
                card.gameObject.SetActive(true);
                item.gameObject.SetActive(false);
                card.ApplyValueObject(valueObject.Card, false, false);
            }

            if (valueObject.Item != null)
            {
                card.gameObject.SetActive(false);
                item.gameObject.SetActive(true);
                item.ApplyItem(valueObject.Item, valueObject.Amount, false, false, false);
            }
        }

        /// <summary>
        /// アダプタとセルを連結する.
        /// </summary>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // アダプタが記憶されていた場合は、解除.
            if (this.adaptor != null)
            {
                // Turns off events on the previous adaptor so that a reused cell stops receiving
                // them.
                this.adaptor.SetCellEventEnabled(false);
            }

            this.adaptor = adaptor as SelectableAdaptor<PowerupObject>;
            this.adaptor.SetCellEventEnabled(true);
            // The callback is read again on every bind, so each adaptor can supply its own.
            this.onCellClick = this.adaptor.Param.Get<Action<IAdaptor, GameObject, bool>>(ClickCallbackKey);
        }

        /// <summary>
        /// セル内容を更新.
        /// </summary>
        public void OnUpdateCell()
        {
            // Same switching as ApplyValueObject, but it uses the adaptor's gray-out and selection
            // state.
            var c = adaptor.ValueObject.Card;
            if (c != null)
            {
                card.gameObject.SetActive(true);
                item.gameObject.SetActive(false);
                card.ApplyValueObject(c, adaptor.GrayOut, adaptor.SelectedMark);
            }

            var i = adaptor.ValueObject.Item;
            if (i != null)
            {
                card.gameObject.SetActive(false);
                item.gameObject.SetActive(true);
                item.ApplyItem(i, adaptor.ValueObject.Amount, adaptor.GrayOut, adaptor.SelectedMark, adaptor.ValueObject.Amount > 0);
            }
        }

        /// <summary>
        /// セル更新後に呼び出される処理.
        /// </summary>
        public void OnRefreshCell()
        {
            // A refresh is handled as a full cell update.
            this.OnUpdateCell();
        }

        /// <summary>
        /// コンポーネントの準備.
        /// </summary>
        protected override void OnAwake()
        {
            // Both thumbnails are built once per cell, and later only shown or hidden.
            UnityEngine.GameObject ipPrefab = AssetLoader.Load<UnityEngine.GameObject>(AssetPath.ItemThumbnailPath);
            UnityEngine.GameObject iObj = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(ipPrefab);
            this.item = iObj.GetComponent<ItemElement>();
            this.item.transform.SetParent(this.thumbnailContainer, false);

            UnityEngine.GameObject cpPrefab = AssetLoader.Load<UnityEngine.GameObject>(AssetPath.CardThumbnailPath);
            UnityEngine.GameObject cObj = UnityEngine.Object.Instantiate(cpPrefab);
            this.card = cObj.GetComponent<CardThumbnail>();
            this.card.transform.SetParent(this.thumbnailContainer, false);
            this.button.AddEvent(InputEventType.OnClick, this.OnClickCell);
            this.button.AddEvent(InputEventType.OnKeyRepeat, this.OnKeyRepeat);
        }

        /// <summary>
        /// クリックコールバック.
        /// </summary>
        private void OnClickCell()
        {
            // false marks a normal click.
            this.onCellClick.NullSafeInvoke(adaptor, this.gameObject, false);
        }

        /// <summary>
        /// 長押しでもクリックイベントと判定して処理を行う.
        /// </summary>
        private void OnKeyRepeat()
        {
            // The adaptor is null until the first bind. A long press first fires the adaptor's
            // long-press event, then the callback with true.
            if (adaptor != null)
            {
                adaptor.InvokeLongPressEvent();
                this.onCellClick.NullSafeInvoke(adaptor, this.gameObject, true);
            }
        }
    }
}
