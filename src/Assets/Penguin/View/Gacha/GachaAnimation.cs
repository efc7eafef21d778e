/*
 * Plays the animated presentation of a gacha draw as a sub-scene and then hands off to the result
 * sub-scene. Setup must run before LoadAssets, because LoadAssets reads the card list to decide
 * which per-card sprites and textures to preload; OnLoad then creates one animator instance per
 * phase, caches child components and starts the sequence. StartAnimation runs the touch and star
 * phases once, then for each card the finder phase, a voice phase for UltraRare cards and the
 * result phase. Each phase is a list of animator steps, and each step waits for its state and any
 * blocking sounds to finish. Skip state (skipMode, currentSkipInfo, skipAll, pendingNextAnimation)
 * is shared between these coroutines and the touch and skip button callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Gacha.Animation;
using UnityEngine;
using UnityEngine.UI;
using GachaAnimationCard = Penguin.DM.GachaAnimationDM.GachaAnimationCard;
using AnimationStepInfo = Penguin.DM.GachaAnimationDM.AnimationStepInfo;
using AnimationSkipInfo = Penguin.DM.GachaAnimationDM.AnimationSkipInfo;
using AnimationSoundInfo = Penguin.DM.GachaAnimationDM.AnimationSoundInfo;

namespace Penguin.View.Gacha
{
    public class GachaAnimation : SubSceneBase
    {
        /// <summary>
        /// Key under which Setup reads the card list from the IMemory parameter.
        /// </summary>
        public static readonly string GachaAnimationParamKey = "GachaAnimationKey";

        /// <summary>
        /// Children of the star phase instance; their SpriteRenderer sprites are reused as the
        /// per-card star icon for each rarity.
        /// </summary>
        private static readonly string RStarRefHierarchy = "root/zoom/star_r";
        private static readonly string SRStarRefHierarchy = "root/zoom/star_sr";
        private static readonly string URStarRefHierarchy = "root/zoom/star_ur";

        /// <summary>
        /// Paths searched under a specific phase instance in PrepareAnimation: the silhouette under
        /// the finder phase, the voice text under the voice phase, the rest under the result phase.
        /// </summary>
        private static readonly string SilhouetteHierarchy = "root/silhouette";
        private static readonly string CharacterHierarchy = "root/chara_motion/character";
        private static readonly string CharacterNameHierarchy = "root/Canvas1/chara_name_motion/chara_name";
        private static readonly string CharacterEnglishNameHierarchy = "root/Canvas1/chara_name_eng_motion/chara_name_eng";
        private static readonly string LiveAttributeHierarchy = "root/Canvas1/type_motion/type_icon";
        private static readonly string VoiceTextHierarchy = "root/ur_effect/serihu";
        private static readonly string BackgroundHierarchy = "root/bg";

        /// <summary>
        /// Reference height used to scale the voice phase; with a rect height of 1280 the scale is
        /// 640 / 1280 = 0.5.
        /// </summary>
        private static readonly float TargetScreenHeight = 640f;

        [SerializeField]
        private Transform canvasContainer;

        [SerializeField]
        private Camera uiCamera;

        /// <summary>
        /// Created on each OnLoad and destroyed in OnUnload.
        /// </summary>
        private GachaAnimationTouch touchController;

        private EntryPoint entryPoint;

        /// <summary>
        /// Kept so ShowResult can forward the same parameter to the result sub-scene.
        /// </summary>
        private object param;

        private List<GachaAnimationCard> animationCardList;

        /// <summary>
        /// Filled only on the first LoadAssets, so later runs reuse the loaded prefabs.
        /// </summary>
        private Dictionary<GachaAnimationPhase, GameObject> animationPrefabs;

        /// <summary>
        /// Instances rebuilt on each OnLoad; a phase whose prefab has no Animator gets no entry.
        /// </summary>
        private Dictionary<GachaAnimationPhase, Animator> animatorList;

        /// <summary>
        /// The visible phase instance; PlayAnimationPhase hides it before it activates the next
        /// one.
        /// </summary>
        private Animator currentAnimator;

        private GachaAnimationPhase currentPhase;

        /// <summary>
        /// Index into the current phase's step list, also read by IsSkippingTarget to detect the
        /// skip destination.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Skip destination taken from the step that became skippable; cleared when a step finishes
        /// or the destination is reached.
        /// </summary>
        private AnimationSkipInfo currentSkipInfo;

        private StarRingController starRingController;

        private Sprite rStarSprite;

        private Sprite srStarSprite;

        private Sprite urStarSprite;

        private SilhouetteBlur silhouette;

        private SpriteRenderer character;

        private Image characterName;

        private Image characterEnglishName;

        private Image liveAttribute;

        private BackgroundBlur background;

        private TextMesh voiceText;

        /// <summary>
        /// While true, a finished step holds in WaitForAnimationStepFinish until a touch or
        /// SkipToResult clears it.
        /// </summary>
        private bool pendingNextAnimation = false;

        /// <summary>
        /// Sound cues a step must wait for before it can finish; a new set is made for each step
        /// and play callbacks remove cues as they end.
        /// </summary>
        private HashSet<SoundCueInfo> waitingSounds;

        /// <summary>
        /// Moves Disabled to Skippable in EnableSkip, then to Skipping on a touch or the skip
        /// button, and back to Disabled when a step finishes or the skip target is reached.
        /// </summary>
        private SkipMode skipMode = SkipMode.Disabled;

        /// <summary>
        /// Set only by SkipToResult; it ends the step loop and makes IsSkippingTargetPhase false,
        /// so every remaining phase is bypassed.
        /// </summary>
        private bool skipAll = false;

        // ---------------------------
        // Assets to preload
        // ---------------------------

        private string[] idolAssetPaths;

        /// <summary>
        /// Each array holds distinct paths that are preloaded in LoadAssets and released from
        /// AssetCache in OnUnload.
        /// </summary>
        private string[] idolNameAssetPaths;

        private string[] idolEnglishNameAssetPaths;

        private string[] idolSilhouetteAssetPaths;

        private string[] idolBackgroundAssetPaths;

        private string[] liveAttributeAssetPaths;

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        /// <summary>
        /// Combines the prefab loads for each phase (first time only) with the preloads of every
        /// distinct per-card asset into one MixedAsyncOperation; animationCardList must already be
        /// set by Setup.
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            var operations = new List<IAsyncOperation>();

            if (animationPrefabs == null)
            {
                this.animationPrefabs = new Dictionary<GachaAnimationPhase, GameObject>();
                foreach (GachaAnimationPhase phase in Enum.GetValues(typeof(GachaAnimationPhase)))
                {
                    // The callback adds the prefab under the phase of the iteration that issued
                    // the load.
                    var localPhase = phase;
                    operations.Add(AssetLoader.LoadAsync<GameObject>(
                        GachaAnimationDM.GetGachaAnimationPhaseEffectAssetPath(phase),
                        prefab =>
                    {
                        this.animationPrefabs.Add(localPhase, prefab);
                    }));
                }
            }

            // Distinct means cards that share an asset cause only one preload, e.g. two cards with
            // the same idol image produce one path.
            this.idolAssetPaths = this.animationCardList.Select(x => x.Image.IdolAssetPath).Distinct().ToArray();
            this.idolNameAssetPaths = this.animationCardList.Select(x => x.IdolNameAssetPath).Distinct().ToArray();
            this.idolEnglishNameAssetPaths = this.animationCardList.Select(x => x.IdolEnglishNameAssetPath).Distinct().ToArray();

            this.idolSilhouetteAssetPaths = this.animationCardList.Select(x => x.IdolSilhouetteAssetPath).Distinct().ToArray();
            this.idolBackgroundAssetPaths = this.animationCardList.Select(x => x.IdolBackgroundAssetPath).Distinct().ToArray();
            this.liveAttributeAssetPaths = this.animationCardList.Select(x => GachaAnimationDM.GetLiveAttributeIconAssetPath(x.Attribute)).Distinct().ToArray();

            operations.Add(AssetLoader.PreloadAll<Sprite>(this.idolAssetPaths));
            operations.Add(AssetLoader.PreloadAll<Sprite>(this.idolNameAssetPaths));
            operations.Add(AssetLoader.PreloadAll<Sprite>(this.idolEnglishNameAssetPaths));
            operations.Add(AssetLoader.PreloadAll<Texture2D>(this.idolSilhouetteAssetPaths));
            operations.Add(AssetLoader.PreloadAll<Texture2D>(this.idolBackgroundAssetPaths));
            operations.Add(AssetLoader.PreloadAll<Sprite>(this.liveAttributeAssetPaths));

            return new MixedAsyncOperation(operations.ToArray());
        }

        /// <summary>
        /// The parameter must be an IMemory, otherwise the cast throws.
        /// </summary>
        public override void Setup(object param)
        {
            this.param = param;
            var memory = (IMemory)param;
            this.animationCardList = memory.Get<List<GachaAnimationCard>>(GachaAnimationParamKey);
        }

        public override void OnLoad()
        {
            // The UI camera stays off for the whole animation and is turned back on in OnUnload.
            this.uiCamera.enabled = false;

            Sound.Instance.Stop(SoundCategory.Music);

            // Per-run state is reset here because the same component can play several draws.
            this.currentAnimator = null;
            this.pendingNextAnimation = false;
            this.currentSkipInfo = null;
            this.skipMode = SkipMode.Disabled;
            this.skipAll = false;

            this.touchController = GachaAnimationTouch.CreateController();
            // The touch button stays inactive until a step becomes skippable or pauses, and the
            // skip button stays hidden until the star phase.
            this.touchController.TouchButton.Clickable = false;
            this.touchController.OnTouchButtonClick = null;
            this.touchController.SkipButton.gameObject.SetActive(false);
            this.touchController.OnSkipButtonClick = SkipToResult;

            this.animatorList = new Dictionary<GachaAnimationPhase, Animator>();
            foreach (GachaAnimationPhase phase in Enum.GetValues(typeof(GachaAnimationPhase)))
            {
                // Requires LoadAssets to have stored a prefab for every phase; the parent is set
                // without keeping world position so the prefab keeps its local layout.
                GameObject go = (GameObject)GameObject.Instantiate(this.animationPrefabs[phase]);
                go.transform.SetParent(this.canvasContainer, false);
                go.SetActive(false);

                var animator = go.GetComponent<Animator>();
                if (animator == null)
                {
                    PeLogger.Error("Animator not found in Gacha animation prefab");
                    continue;
                }

                this.animatorList.Add(phase, animator);
            }

            // Must follow the loop above, since it searches the new instances for child
            // components.
            this.PrepareAnimation();

            // StartAnimation yields completers, so it is driven by AsyncRunner instead of a Unity
            // coroutine.
            AsyncRunner.Runner.Run(this.StartAnimation());
        }

        public override void OnUnload()
        {
            this.uiCamera.enabled = true;

            foreach (var animator in this.animatorList.Values)
            {
                GameObject.Destroy(animator.gameObject);
            }
            this.animatorList = null;

            GameObject.Destroy(this.touchController.gameObject);
            this.touchController = null;

            // Releases the assets preloaded for this draw.
            AssetCache.Clear(this.idolAssetPaths);
            AssetCache.Clear(this.idolNameAssetPaths);
            AssetCache.Clear(this.idolEnglishNameAssetPaths);
            AssetCache.Clear(this.idolSilhouetteAssetPaths);
            AssetCache.Clear(this.idolBackgroundAssetPaths);
            AssetCache.Clear(this.liveAttributeAssetPaths);
        }

        /// <summary>
        /// Finds and caches the components that StartAnimation fills for each card; the star ring
        /// controller is added to the star phase instance only when the field is null.
        /// </summary>
        private void PrepareAnimation()
        {
            // Init star ring controller
            if (this.starRingController == null)
            {
                this.starRingController = this.animatorList[GachaAnimationPhase.PhaseStar].gameObject.AddComponent<StarRingController>();
                this.starRingController.Initialize();
            }

            var rStarRef = this.animatorList[GachaAnimationPhase.PhaseStar].transform.Find(RStarRefHierarchy);
            var srStarRef = this.animatorList[GachaAnimationPhase.PhaseStar].transform.Find(SRStarRefHierarchy);
            var urStarRef = this.animatorList[GachaAnimationPhase.PhaseStar].transform.Find(URStarRefHierarchy);
            PeLogger.Assert(rStarRef != null, "Not found r star reference gameobject in path: " + RStarRefHierarchy);
            PeLogger.Assert(srStarRef != null, "Not found sr star reference gameobject in path: " + SRStarRefHierarchy);
            PeLogger.Assert(urStarRef != null, "Not found ur star reference gameobject in path: " + URStarRefHierarchy);

            // The star sprites come from template objects already placed in the star prefab.
            this.rStarSprite = rStarRef.GetComponent<SpriteRenderer>().sprite;
            this.srStarSprite = srStarRef.GetComponent<SpriteRenderer>().sprite;
            this.urStarSprite = urStarRef.GetComponent<SpriteRenderer>().sprite;

            var silhouetteTransform = this.animatorList[GachaAnimationPhase.PhaseFinder].transform.Find(SilhouetteHierarchy);
            PeLogger.Assert(silhouetteTransform != null, "Not found silouette gameobject in path: " + SilhouetteHierarchy);
            this.silhouette = silhouetteTransform.GetComponent<SilhouetteBlur>();

            var voiceTextTransform = this.animatorList[GachaAnimationPhase.PhaseVoice].transform.Find(VoiceTextHierarchy);
            PeLogger.Assert(voiceTextTransform != null, "Not found serif text gameobject in path: " + VoiceTextHierarchy);
            this.voiceText = voiceTextTransform.GetComponent<TextMesh>();

            var characterTransform = this.animatorList[GachaAnimationPhase.PhaseResult].transform.Find(CharacterHierarchy);
            var characterNameTransform = this.animatorList[GachaAnimationPhase.PhaseResult].transform.Find(CharacterNameHierarchy);
            var characterEnglishNameTransform = this.animatorList[GachaAnimationPhase.PhaseResult].transform.Find(CharacterEnglishNameHierarchy);
            var backgroundTransform = this.animatorList[GachaAnimationPhase.PhaseResult].transform.Find(BackgroundHierarchy);
            var liveAttributeTransform = this.animatorList[GachaAnimationPhase.PhaseResult].transform.Find(LiveAttributeHierarchy);
            PeLogger.Assert(characterTransform != null, "Not found charactor gameobject in path: " + CharacterHierarchy);
            PeLogger.Assert(characterNameTransform != null, "Not found charactor name gameobject in path: " + CharacterNameHierarchy);
            PeLogger.Assert(characterEnglishNameTransform != null, "Not found charactor english name gameobject in path: " + CharacterEnglishNameHierarchy);
            PeLogger.Assert(backgroundTransform != null, "Not found background gameobject in path: " + BackgroundHierarchy);
            PeLogger.Assert(liveAttributeTransform != null, "Not found live attribute icon gameobject in path: " + LiveAttributeHierarchy);
            this.character = characterTransform.GetComponent<SpriteRenderer>();
            this.characterName = characterNameTransform.GetComponent<Image>();
            this.characterEnglishName = characterEnglishNameTransform.GetComponent<Image>();
            this.liveAttribute = liveAttributeTransform.GetComponent<Image>();
            this.background = backgroundTransform.GetComponent<BackgroundBlur>();
        }

        /// <summary>
        /// Drives the phase order; each yielded completer finishes when PlayAnimationStep has run
        /// all steps of that phase.
        /// </summary>
        private IEnumerator<ICompleter> StartAnimation()
        {
            this.currentPhase = GachaAnimationPhase.PhaseTouch;
            yield return this.PlayAnimationPhase(null);

            this.currentPhase = GachaAnimationPhase.PhaseStar;

            List<Sprite> spriteList = new List<Sprite>();
            for (int i = 0; i < this.animationCardList.Count; i++)
            {
                // Uses the rarity before a rarity break when there is one, so a card that breaks
                // from SuperRare to UltraRare shows the SuperRare star.
                var rarity = this.animationCardList[i].RarityBreak != null
                             ? this.animationCardList[i].RarityBreak.RarityBefore
                             : this.animationCardList[i].Rarity;
                // UltraRare maps to the ur star, SuperRare to the sr star, and any other rarity to
                // the r star.
                spriteList.Add(rarity == CardRarity.UltraRare
                               ? this.urStarSprite
                               : rarity == CardRarity.SuperRare
                               ? this.srStarSprite
                               : this.rStarSprite);
            }

            // The skip button appears only from the star phase onward, so the touch phase always
            // plays.
            this.touchController.SkipButton.gameObject.SetActive(true);
            this.starRingController.StarRingLayout(spriteList);

            yield return this.PlayAnimationPhase(null);

            for (var i = 0; i < this.animationCardList.Count; i++)
            {
                this.currentPhase = GachaAnimationPhase.PhaseFinder;
                // Outside a skip the phase plays; during a skip only the phase named as the skip
                // target plays, and after SkipToResult none does.
                if (this.skipMode != SkipMode.Skipping || this.IsSkippingTargetPhase())
                {
                    var themeColor = this.animationCardList[i].IdolSilhoutteColor;
                    // The silhouette load is not awaited; the phase starts at once and the texture
                    // is applied when the callback runs, which is served from the assets preloaded
                    // in LoadAssets.
                    AssetLoader.LoadAsync<Texture2D>(
                        this.animationCardList[i].IdolSilhouetteAssetPath,
                        (texture) => this.silhouette.SetTexture(
                            texture, new Color(themeColor.R, themeColor.G, themeColor.B, themeColor.A)));

                    yield return this.PlayAnimationPhase(this.animationCardList[i]);
                }

                // The voice phase uses the card's current Rarity, not the rarity before a break.
                if (this.animationCardList[i].Rarity == CardRarity.UltraRare)
                {
                    this.currentPhase = GachaAnimationPhase.PhaseVoice;
                    if (this.skipMode != SkipMode.Skipping || this.IsSkippingTargetPhase())
                    {
                        this.voiceText.text = this.animationCardList[i].IdolSpecialVoiceText;
                        yield return this.PlayAnimationPhase(this.animationCardList[i]);
                    }
                }

                this.currentPhase = GachaAnimationPhase.PhaseResult;
                if (this.skipMode != SkipMode.Skipping || this.IsSkippingTargetPhase())
                {
                    AssetLoader.LoadAsync<Sprite>(
                        this.animationCardList[i].Image.IdolAssetPath,
                        (sprite) => this.character.sprite = sprite);

                    AssetLoader.LoadAsync<Sprite>(
                        this.animationCardList[i].IdolNameAssetPath,
                        (sprite) => this.characterName.sprite = sprite);

                    AssetLoader.LoadAsync<Sprite>(
                        this.animationCardList[i].IdolEnglishNameAssetPath,
                        (sprite) => this.characterEnglishName.sprite = sprite);

                    // The background blur receives a flag that is true when the rarity is
                    // UltraRare.
                    AssetLoader.LoadAsync<Texture2D>(
                        this.animationCardList[i].IdolBackgroundAssetPath,
                        (texture) => this.background.SetTexture(
                            texture, this.animationCardList[i].Rarity == CardRarity.UltraRare));

                    AssetLoader.LoadAsync<Sprite>(
                        GachaAnimationDM.GetLiveAttributeIconAssetPath(this.animationCardList[i].Attribute),
                        (sprite) => this.liveAttribute.sprite = sprite);

                    // Layout
                    var scale = this.animationCardList[i].Scale;
                    // The offset is scaled and then rotated about Z; offset (10, 0) with scale 2
                    // and 90 degrees gives (20, 0, 0), rotated to (0, 20, 0).
                    var rotation = Quaternion.AngleAxis(this.animationCardList[i].RotationDegree, Vector3.forward);
                    var position = new Vector3(this.animationCardList[i].OffsetX, this.animationCardList[i].OffsetY, 0f);
                    position.x *= scale;
                    position.y *= scale;
                    // Z is always zero here, so scaling it has no effect.
                    position.z *= scale;
                    position = rotation * position;

                    this.character.transform.localScale = new Vector3(scale, scale, 1);
                    // The rotation is assigned in world space while the position is assigned in
                    // local space.
                    this.character.transform.rotation = rotation;
                    this.character.transform.localPosition = position;

                    yield return this.PlayAnimationPhase(this.animationCardList[i]);
                }
            }

            // Runs after the last card, or at once after SkipToResult because every remaining
            // phase is bypassed.
            this.ShowResult();
        }

        /// <summary>
        /// Swaps the active phase instance and returns a completer that starts the step coroutine
        /// on this component; the completer finishes when that coroutine calls complete.
        /// </summary>
        private ICompleter PlayAnimationPhase(GachaAnimationCard card)
        {
            if (this.currentAnimator != null)
            {
                this.currentAnimator.gameObject.SetActive(false);
            }

            this.currentAnimator = this.animatorList[this.currentPhase];
            this.currentAnimator.gameObject.SetActive(true);

            // Adjust screen work
            if (this.currentPhase == GachaAnimationPhase.PhaseVoice)
            {
                // Assumes this transform is a RectTransform; the voice phase is scaled so its
                // content matches TargetScreenHeight.
                RectTransform rectTransform = (RectTransform)this.transform;
                var height = rectTransform.rect.height;
                var scale = TargetScreenHeight / height;
                this.currentAnimator.transform.localScale = new Vector3(scale, scale, 1.0f);
            }

            return new Completer(complete =>
            {
                this.StartCoroutine(this.PlayAnimationStep(card, complete));
            });
        }

        /// <summary>
        /// Runs every step of the current phase in order, waiting for each to finish, and calls
        /// complete at the end or after SkipToResult.
        /// </summary>
        private IEnumerator PlayAnimationStep(GachaAnimationCard card, Action complete)
        {
            List<AnimationStepInfo> stepInfoList;
            switch (this.currentPhase)
            {
                case GachaAnimationPhase.PhaseTouch:
                    stepInfoList = GachaAnimationDM.GetStepListInPhaseTouch(this.animationCardList);
                    break;

                case GachaAnimationPhase.PhaseStar:
                    stepInfoList = GachaAnimationDM.GetStepListInPhaseStar(this.animationCardList);
                    break;

                case GachaAnimationPhase.PhaseFinder:
                    stepInfoList = GachaAnimationDM.GetStepListInPhaseFinder(card);
                    break;

                case GachaAnimationPhase.PhaseVoice:
                    stepInfoList = GachaAnimationDM.GetStepListInPhaseVoice(card);
                    break;

                case GachaAnimationPhase.PhaseResult:
                    stepInfoList = GachaAnimationDM.GetStepListInPhaseResult(card);
                    break;

                // An unknown phase gets an empty step list, so the phase completes immediately.
                default:
                    PeLogger.Error("Not supported AnimationPhase: " + this.currentPhase);
                    stepInfoList = new List<AnimationStepInfo>();
                    break;
            }

            for (this.currentStep = 0; this.currentStep < stepInfoList.Count; this.currentStep++)
            {
                // When this phase is the skip target, jumps to the target step, clamped to the
                // last step; a target of 5 in a 3-step phase lands on step 2.
                if (this.IsSkippingTargetPhase() && this.currentStep < this.currentSkipInfo.TargetStep)
                {
                    this.currentStep = Math.Min(this.currentSkipInfo.TargetStep, stepInfoList.Count - 1);
                }

                var trigger = stepInfoList[this.currentStep].TriggerName;
                // An empty trigger name means the animator is expected to reach the step's state
                // without a trigger.
                if (!string.IsNullOrEmpty(trigger))
                {
                    this.currentAnimator.SetTrigger(trigger);
                }

                // After step 1 of the touch phase and after the last step of the result phase, the
                // sequence pauses until the user touches.
                var isTouchStep = this.currentPhase == GachaAnimationPhase.PhaseTouch && this.currentStep == 1;
                var isResultStep = this.currentPhase == GachaAnimationPhase.PhaseResult && this.currentStep == stepInfoList.Count - 1;
                Action onFinish = () =>
                {
                    this.currentSkipInfo = null;
                    this.OnAnimationStepFinish(isTouchStep || isResultStep);
                };

                // onFinish runs only when the step plays out; a step cut short by skipping returns
                // without calling it.
                yield return this.StartCoroutine(this.WaitForAnimationStepFinish(stepInfoList[this.currentStep], onFinish));

                // SkipToResult ends the remaining steps of this phase.
                if (this.skipAll)
                {
                    break;
                }
            }

            complete.NullSafeInvoke();
        }

        /// <summary>
        /// First waits until layer 0 enters the step's state, then loops while that state is still
        /// playing or blocking sounds remain; a zero-length state ends only when its sounds finish.
        /// </summary>
        private IEnumerator WaitForAnimationStepFinish(AnimationStepInfo stepInfo, Action callback)
        {
            var state = this.currentAnimator.GetCurrentAnimatorStateInfo(0);
            while (!state.IsName(stepInfo.StateName))
            {
                yield return null;
                state = this.currentAnimator.GetCurrentAnimatorStateInfo(0);
            }

            this.waitingSounds = new HashSet<SoundCueInfo>();
            float prevFrameTime = 0;
            float currentFrameTime = 0;
            while ((state.length > 0 && state.normalizedTime < 1.0f) || this.waitingSounds.Count > 0)
            {
                prevFrameTime = currentFrameTime;
                // Converts normalized time to seconds; a 2-second state at 0.25 gives 0.5.
                currentFrameTime = state.length * state.normalizedTime;

                // At the target step, seeks forward to SeekTime as a fraction of the length;
                // SeekTime 1.5 in a 3-second state gives 0.5, and a point already passed is not
                // sought back to.
                if (this.IsSkippingTarget())
                {
                    // Seek the animator to target step
                    var seekTime = Mathf.Clamp01(
                        this.currentSkipInfo.SeekTime / state.length);

                    if (seekTime > state.normalizedTime)
                    {
                        this.currentAnimator.Play(stepInfo.StateName, 0, seekTime);

                        // Setting both times to the seek point makes PlaySoundInStepTimeline drop
                        // the sounds skipped over, except those marked IgnoreSkip.
                        currentFrameTime = prevFrameTime = (state.length * seekTime);
                    }

                    this.skipMode = SkipMode.Disabled;
                    this.currentSkipInfo = null;
                }

                // Any step that is not the skip target ends at once, so the skip runs through the
                // steps in between.
                if (this.skipMode == SkipMode.Skipping)
                {
                    yield break;
                }

                // Once playback passes SkippableFrom as a fraction of the length, the step becomes
                // skippable; SkippableFrom 1.0 in a 4-second state enables it at 0.25.
                if (this.skipMode != SkipMode.Skippable
                    && Mathf.Clamp01(stepInfo.SkippableFrom / state.length) <= state.normalizedTime)
                {
                    this.currentSkipInfo = stepInfo.SkipInfo;
                    this.EnableSkip();
                }

                this.PlaySoundInStepTimeline(stepInfo.SoundList, prevFrameTime, currentFrameTime);

                yield return null;
                state = this.currentAnimator.GetCurrentAnimatorStateInfo(0);
            }

            // Runs only after the state and its blocking sounds have both finished.
            callback.NullSafeInvoke();

            // Holds while OnAnimationStepFinish has requested a touch to continue.
            while (this.pendingNextAnimation)
            {
                yield return null;
            }
        }

        /// <summary>
        /// True only during a normal skip whose target is the current phase; SkipToResult makes
        /// this false.
        /// </summary>
        private bool IsSkippingTargetPhase()
        {
            return this.skipMode == SkipMode.Skipping
                   && this.skipAll == false
                   && this.currentSkipInfo != null
                   && this.currentPhase == this.currentSkipInfo.TargetPhase;
        }

        /// <summary>
        /// Also requires the current step to be the skip's target step.
        /// </summary>
        private bool IsSkippingTarget()
        {
            return this.IsSkippingTargetPhase()
                   && this.currentStep == this.currentSkipInfo.TargetStep;
        }

        /// <summary>
        /// EnableSkip enables the touch button so users can skip the current animation step.
        /// If the button is clicked, the skip mode will be enabled and the button will be disabled.
        /// </summary>
        private void EnableSkip()
        {
            this.skipMode = SkipMode.Skippable;
            this.touchController.TouchButton.Clickable = true;
            this.touchController.OnTouchButtonClick = () =>
            {
                // Stops the blocking sounds of the step being skipped.
                if (this.waitingSounds != null)
                {
                    foreach (var sound in this.waitingSounds)
                    {
                        Sound.Instance.Stop(sound);
                    }
                }

                this.skipMode = SkipMode.Skipping;
                this.touchController.TouchButton.Clickable = false;
                this.touchController.OnTouchButtonClick = null;
            };
        }

        /// <summary>
        /// Resets skipping after a step; when pendingNext is true the touch button becomes active
        /// and a touch releases the pause held in WaitForAnimationStepFinish.
        /// </summary>
        private void OnAnimationStepFinish(bool pendingNext)
        {
            this.skipMode = SkipMode.Disabled;
            this.touchController.TouchButton.Clickable = pendingNext;
            this.pendingNextAnimation = pendingNext;

            this.touchController.OnTouchButtonClick = () =>
            {
                if (this.waitingSounds != null)
                {
                    foreach (var sound in this.waitingSounds)
                    {
                        Sound.Instance.Stop(sound);
                    }
                }

                this.pendingNextAnimation = false;
                this.touchController.TouchButton.Clickable = false;
                this.touchController.OnTouchButtonClick = null;
            };
        }

        /// <summary>
        /// Fires the sounds whose start time falls in the window from prevFrameTime to
        /// currentFrameTime, removing played or dropped entries from the given set so each sound
        /// fires at most once.
        /// </summary>
        private void PlaySoundInStepTimeline(
            HashSet<AnimationSoundInfo> soundList, float prevFrameTime, float currentFrameTime)
        {
            if (soundList == null || soundList.Count <= 0)
            {
                return;
            }

            // Remove over duration and not IgnoreSkip sound
            soundList.RemoveWhere(sound =>
            {
                // Drops sounds that should have started before this window unless they are marked
                // IgnoreSkip; on the first frame prevFrameTime is 0, so nothing is dropped.
                return !sound.IgnoreSkip && sound.StartTime < prevFrameTime;
            });

            // Play sounds within the duration
            soundList.RemoveWhere(sound =>
            {
                // Plays sounds that start in this window, and any earlier ones still left (only
                // IgnoreSkip ones remain); with a window of 0.50 to 0.52, a sound at 0.51 plays.
                if ((prevFrameTime <= sound.StartTime && sound.StartTime <= currentFrameTime)
                     || sound.StartTime < prevFrameTime)
                {
                    // The end callback removes the cue from whichever waitingSounds set is current
                    // when the sound ends.
                    Sound.Instance.Play(sound.SoundCue, (s) => { this.waitingSounds.Remove(s); });

                    if (sound.WaitUntilFinish && !this.waitingSounds.Contains(sound.SoundCue))
                    {
                        this.waitingSounds.Add(sound.SoundCue);
                    }

                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Turns off the controls and loads the result sub-scene with the same parameter.
        /// </summary>
        private void ShowResult()
        {
            this.touchController.TouchButton.Clickable = false;
            this.touchController.SkipButton.gameObject.SetActive(false);

            this.entryPoint.LoadSubScene(SubSceneInfo.GachaResult, this.param, true);
        }

        /// <summary>
        /// Stops effect and voice sounds and any blocking cues, then sets skipAll so the current
        /// step exits, its phase ends and StartAnimation bypasses every remaining phase before
        /// ShowResult.
        /// </summary>
        private void SkipToResult()
        {
            Sound.Instance.Stop(SoundCategory.Se);
            Sound.Instance.Stop(SoundCategory.Vox);

            if (this.waitingSounds != null)
            {
                foreach (var sound in this.waitingSounds)
                {
                    Sound.Instance.Stop(sound);
                }
            }

            this.skipMode = SkipMode.Skipping;
            this.skipAll = true;

            // Clearing the pause lets a step that is waiting for a touch continue at once.
            this.pendingNextAnimation = false;
            this.touchController.TouchButton.Clickable = false;
            this.touchController.SkipButton.gameObject.SetActive(false);
        }

        public enum SkipMode
        {
            Disabled,
            Skippable,
            Skipping,
        }
    }
}
