/*
 * Builds the data that drives the gacha draw animation: one display record per drawn card, and for
 * each animation phase an ordered list of steps giving an animator trigger and state, the sound
 * cues to play, a SkippableFrom time and where a skip jumps to. GetGachaAnimationCardList turns
 * draw results into GachaAnimationCard objects, passing every card the lowest rarity in the drawn
 * group's card pool so each constructor can decide on a rarity break. The GetStepListInPhase*
 * methods read those cards (count, rarity, rarity break, special voice) to choose steps and skip
 * targets. In every step built here, a null SkipInfo goes with SkippableFrom float.MaxValue and a
 * non-null one with a finite time. Lookup tables map phases, attributes and idol IDs to asset
 * names and colors.
 */
using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ガチャアニメーション画面用の DM.
    /// </summary>
    public static class GachaAnimationDM
    {
        /* ========================================
         *   FIELD
         * ======================================== */

        private static readonly Dictionary<GachaAnimationPhase, string> AnimationPhaseNames = new Dictionary
            <GachaAnimationPhase, string>
            {
                { GachaAnimationPhase.PhaseTouch, "13110400" },
                { GachaAnimationPhase.PhaseStar, "13110100" },
                { GachaAnimationPhase.PhaseFinder, "13110200" },
                { GachaAnimationPhase.PhaseVoice, "13110500" },
                { GachaAnimationPhase.PhaseResult, "13110300" },
            };

        /// <summary>
        /// Only these three attributes have icons; indexing with any other LiveAttribute value
        /// throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<LiveAttribute, string> LiveAttributeIconAssetPaths = new Dictionary
            <LiveAttribute, string>
            {
                { LiveAttribute.Attribute1, "Textures/UI/03_Gacha/ui_gacha_061" },
                { LiveAttribute.Attribute2, "Textures/UI/03_Gacha/ui_gacha_059" },
                { LiveAttribute.Attribute3, "Textures/UI/03_Gacha/ui_gacha_060" },
            };

        /// <summary>
        /// Keyed by idol ID 1 to 11; the GachaAnimationCard constructor indexes this with
        /// IdolMaster's Id, so a card whose idol ID is not a key throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<int, RGBA> SilhoutteColor = new Dictionary
            <int, RGBA>
            {
                { 1, new RGBA("CC303AFF") },
                { 2, new RGBA("3E5EC2FF") },
                { 3, new RGBA("CCA223FF") },
                { 4, new RGBA("7539ADFF") },
                { 5, new RGBA("CC661FFF") },
                { 6, new RGBA("CC639BFF") },
                { 7, new RGBA("83B54FFF") },
                { 8, new RGBA("3B9E53FF") },
                { 9, new RGBA("A2264CFF") },
                { 10, new RGBA("9E80B7FF") },
                { 11, new RGBA("73B3C9FF") },
            };

        /* ========================================
         *   METHOD
         * ======================================== */

        /// <summary>
        /// ガチャで排出されるカードの一覧を作成する.
        /// </summary>
        public static List<GachaAnimationCard> GetGachaAnimationCardList(GachaGroup gachaGroup, List<GachaResultDM.GachaResultCard> gachaResultCardList)
        {
            // First throws InvalidOperationException if no group in State.Inst.GachaGroupList has
            // this Id; only the passed group's Id is used, and the card pool comes from the
            // state's copy.
            var gachaCardIdList =
                State.Inst.GachaGroupList.First(m => m.Id == gachaGroup.Id).GachaCardList.Select(m => m.CardId)
                    .ToList();
            // Lowest Rarity, by CardRarity's ordering, among card master rows in the group's pool;
            // if no row matches, Min on the empty sequence throws InvalidOperationException.
            var minRarity = CardMaster.Select(string.Empty).Where(m => gachaCardIdList.Contains(m.Id)).Select(m => m.Rarity).Min();

            // One animation card per result card, in the same order, all sharing the same
            // minRarity.
            return gachaResultCardList.Select(m => new GachaAnimationCard(m, minRarity)).ToList();
        }

        /// <summary>
        /// Appends the phase's name from AnimationPhaseNames to the shared prefix; a phase missing
        /// from that table throws KeyNotFoundException.
        /// </summary>
        public static string GetGachaAnimationPhaseEffectAssetPath(GachaAnimationPhase phase)
        {
            return Constant.GachaAnimationEffectPathPrefix + AnimationPhaseNames[phase];
        }

        public static string GetLiveAttributeIconAssetPath(LiveAttribute attribute)
        {
            return LiveAttributeIconAssetPaths[attribute];
        }

        /// <summary>
        /// Three steps: 0 enters "on" without a trigger and plays the camera-ready cue, 1 loops and
        /// can be skipped at once, 2 triggers "touch" and starts the draw music with the appear
        /// voice.
        /// </summary>
        public static List<AnimationStepInfo> GetStepListInPhaseTouch(List<GachaAnimationCard> gachaAnimationCardList)
        {
            var result = new List<AnimationStepInfo>();

            result.Add(
                new AnimationStepInfo(
                    null,
                    "on",
                    new HashSet<AnimationSoundInfo>
                    {
                        new AnimationSoundInfo(0, SoundDM.GetCueInfo(Dbapi.SoundEvent.GachaCameraReady), true),
                    },
                    float.MaxValue,
                    null
                )
            );
            // The skip targets step index 2 of this same phase, which is the "touch" step added
            // next, so reordering these Adds changes where the skip lands.
            result.Add(
                new AnimationStepInfo(
                    "loop",
                    "loop",
                    null,
                    0f,
                    new AnimationSkipInfo(GachaAnimationPhase.PhaseTouch, 2, 0f)
                )
            );
            // Exactly one card picks the single-draw voice; any other count, including zero, picks
            // the ten-draw voice.
            result.Add(
                new AnimationStepInfo(
                    "touch",
                    "touch",
                    new HashSet<AnimationSoundInfo>
                    {
                        new AnimationSoundInfo(0, SoundDM.GetCueInfo(Dbapi.SoundEvent.GachaDrawBgm), true),
                        new AnimationSoundInfo(
                            0,
                            SoundDM.GetCueInfo(
                                gachaAnimationCardList.Count == 1
                                    ? Dbapi.SoundEvent.GachaVoice1Appear
                                    : Dbapi.SoundEvent.GachaVoice10Appear
                            ),
                            true
                        ),
                    },
                    float.MaxValue,
                    null
                )
            );

            return result;
        }

        /// <summary>
        /// Two steps: an "on" state with no trigger and no skip, then a trigger named by card count
        /// ("01single" for exactly one card, "01multi" otherwise), skippable from 1f to step 0 of
        /// PhaseFinder.
        /// </summary>
        public static List<AnimationStepInfo> GetStepListInPhaseStar(List<GachaAnimationCard> gachaAnimationCardList)
        {
            var result = new List<AnimationStepInfo>();

            result.Add(
                new AnimationStepInfo(null, "on", null, float.MaxValue, null)
            );
            result.Add(
                new AnimationStepInfo(
                    gachaAnimationCardList.Count == 1 ? "01single" : "01multi",
                    gachaAnimationCardList.Count == 1 ? "01single" : "01multi",
                    null,
                    1f,
                    new AnimationSkipInfo(GachaAnimationPhase.PhaseFinder, 0, 0f)
                )
            );

            return result;
        }

        /// <summary>
        /// Builds one step for a single card, choosing between a rarity-break reveal and a normal
        /// reveal.
        /// </summary>
        public static List<AnimationStepInfo> GetStepListInPhaseFinder(GachaAnimationCard card)
        {
            var result = new List<AnimationStepInfo>();

            // RarityBreak is only set on UltraRare cards, so this branch shows a card whose real
            // rarity is UltraRare; "01kakuhen" is used when the shown rarity is Rare, "02kakuhen"
            // for anything else, and the step has no skip.
            if (card.RarityBreak != null)
            {
                result.Add(
                    new AnimationStepInfo(
                        card.RarityBreak.RarityBefore == CardRarity.Rare ? "01kakuhen" : "02kakuhen",
                        card.RarityBreak.RarityBefore == CardRarity.Rare ? "01kakuhen" : "02kakuhen",
                        new HashSet<AnimationSoundInfo>
                        {
                            new AnimationSoundInfo(0, SoundDM.GetCueInfo(Dbapi.SoundEvent.GachaRarityBreak), true),
                        },
                        float.MaxValue,
                        null
                    )
                );
            }
            else
            {
                // Rare uses "01" and the R appear cue; SuperRare and UltraRare both use "02" and
                // the SR appear cue. Skippable immediately: UltraRare jumps to PhaseVoice seeking
                // 0f, anything else to PhaseResult seeking float.MaxValue.
                result.Add(
                    new AnimationStepInfo(
                        card.Rarity == CardRarity.Rare ? "01" : "02",
                        card.Rarity == CardRarity.Rare ? "01" : "02",
                        new HashSet<AnimationSoundInfo>
                        {
                            new AnimationSoundInfo(
                                0,
                                SoundDM.GetCueInfo(
                                    card.Rarity == CardRarity.Rare
                                        ? Dbapi.SoundEvent.GachaRCardAppear
                                        : Dbapi.SoundEvent.GachaSrCardAppear
                                ),
                                true
                            ),
                        },
                        0f,
                        new AnimationSkipInfo(
                            card.Rarity == CardRarity.UltraRare
                                ? GachaAnimationPhase.PhaseVoice
                                : GachaAnimationPhase.PhaseResult,
                            0,
                            card.Rarity == CardRarity.UltraRare ? 0f : float.MaxValue
                        )
                    )
                );
            }

            return result;
        }

        /// <summary>
        /// IdolSpecialVoice is only non-null for UltraRare cards, and PhaseFinder only targets this
        /// phase for UltraRare cards.
        /// </summary>
        public static List<AnimationStepInfo> GetStepListInPhaseVoice(GachaAnimationCard card)
        {
            var result = new List<AnimationStepInfo>();

            // The special voice is the only cue here built with waitUntilFinish true; both cues
            // set ignoreSkip. Skipping from 1f jumps to PhaseResult step 0 seeking float.MaxValue.
            result.Add(
                new AnimationStepInfo(
                    null,
                    "on",
                    new HashSet<AnimationSoundInfo>
                    {
                        new AnimationSoundInfo(0, SoundDM.GetCueInfo(Dbapi.SoundEvent.GachaUrVoicePlay), true),
                        new AnimationSoundInfo(0, card.IdolSpecialVoice, true, true),
                    },
                    1f,
                    new AnimationSkipInfo(GachaAnimationPhase.PhaseResult, 0, float.MaxValue)
                )
            );

            return result;
        }

        public static List<AnimationStepInfo> GetStepListInPhaseResult(GachaAnimationCard card)
        {
            var result = new List<AnimationStepInfo>();

            string triggerName;
            string stateName;
            SoundEvent soundEvent;
            // UltraRare maps to "03", SuperRare to "02", and any other rarity falls through to
            // "01" with the R result cue.
            switch (card.Rarity)
            {
                case CardRarity.UltraRare:
                    triggerName = stateName = "03";
                    soundEvent = Dbapi.SoundEvent.GachaUrResult;
                    break;
                case CardRarity.SuperRare:
                    triggerName = stateName = "02";
                    soundEvent = Dbapi.SoundEvent.GachaSrResult;
                    break;
                default:
                    triggerName = stateName = "01";
                    soundEvent = Dbapi.SoundEvent.GachaRResult;
                    break;
            }

            // The skip target is step 0 of PhaseResult itself, the step this method builds.
            result.Add(
                new AnimationStepInfo(
                    triggerName,
                    stateName,
                    new HashSet<AnimationSoundInfo>
                    {
                        new AnimationSoundInfo(0, SoundDM.GetCueInfo(soundEvent), true),
                    },
                    0f,
                    new AnimationSkipInfo(GachaAnimationPhase.PhaseResult, 0, float.MaxValue)
                )
            );

            return result;
        }

        /* ========================================
         *   INNER CLASS
         * ======================================== */

        public class GachaAnimationCard
        {
            /// <summary>
            /// Reads the card, idol, gacha result image and, for UltraRare, special voice master
            /// rows, and rolls the random rarity break; each construction rolls again, so two cards
            /// built from the same result can differ.
            /// </summary>
            public GachaAnimationCard(GachaResultDM.GachaResultCard resultCard, CardRarity minRarity)
            {
                CardId = resultCard.CardId;
                var cardMaster = CardMaster.Get(CardId);
                Rarity = cardMaster.Rarity;
                Attribute = cardMaster.LiveAttribute;

                Image = new CardImage(CardId, CardImageStep.Step1);

                var idolMaster = IdolMaster.Get(cardMaster.IdolId);
                // Throws KeyNotFoundException for idol IDs missing from SilhoutteColor.
                IdolSilhoutteColor = SilhoutteColor[idolMaster.Id];
                IdolSilhouetteAssetPath = idolMaster.SilhouetteImageAssetPath;
                IdolNameAssetPath = idolMaster.NameImageAssetPath;
                IdolEnglishNameAssetPath = idolMaster.EnglishNameImageAssetPath;

                var imagingMaster = CardImageGachaResultMaster.Get(CardId, CardImageStep.Step1);
                // Master values are stored times 10000; for example an offset of 2500 becomes
                // 0.25f and a scale of 15000 becomes 1.5f.
                OffsetX = imagingMaster.OffsetXToFixRate / 10000f;
                OffsetY = imagingMaster.OffsetYToFixRate / 10000f;
                Scale = imagingMaster.ScaleToFixRate / 10000f;
                RotationDegree = imagingMaster.DegreeToFixRate / 10000f;

                // Only UltraRare cards load a special voice; others get a null cue and empty text,
                // which GetStepListInPhaseVoice relies on not reaching.
                if (Rarity == CardRarity.UltraRare)
                {
                    var voiceMaster = CardSpecialVoiceMaster.Get(CardId);
                    IdolSpecialVoice = SoundCueInfo.SelmeVelCreate(voiceMaster.SpecialVoiceCue);
                    IdolSpecialVoiceText = voiceMaster.SpecialVoiceText;
                }
                else
                {
                    IdolSpecialVoice = null;
                    IdolSpecialVoiceText = string.Empty;
                }

                IdolBackgroundAssetPath = cardMaster.GachaBackgroundAssetPath;

                // A rarity break needs all of: a pool whose lowest rarity is not UltraRare, a
                // non-special result, an UltraRare card, and a UIRandom.Range(10000) roll below
                // Constant.GachaCardRarityBreakRate, so the rate is expressed against 10000.
                if (minRarity != CardRarity.UltraRare && !resultCard.IsSpecial && Rarity == CardRarity.UltraRare
                    && UIRandom.Range(10000)
                    < Constant.GachaCardRarityBreakRate)
                {
                    // When the pool's lowest rarity is SuperRare the reveal starts as SuperRare;
                    // otherwise an even UIRandom.Range(2) result starts it as Rare and an odd one
                    // as SuperRare.
                    if (minRarity == CardRarity.SuperRare)
                    {
                        RarityBreak = new CardRarityBreak(CardRarity.SuperRare);
                    }
                    else
                    {
                        RarityBreak = new CardRarityBreak((UIRandom.Range(2) % 2 == 0) ? CardRarity.Rare : CardRarity.SuperRare);
                    }
                }
                else
                {
                    RarityBreak = null;
                }
            }

            public int CardId { get; private set; }

            public CardRarity Rarity { get; private set; }

            public LiveAttribute Attribute { get; private set; }

            public CardImage Image { get; private set; }

            public RGBA IdolSilhoutteColor { get; private set; }

            public string IdolSilhouetteAssetPath { get; private set; }

            public string IdolNameAssetPath { get; private set; }

            public string IdolEnglishNameAssetPath { get; private set; }

            public string IdolBackgroundAssetPath { get; private set; }

            public SoundCueInfo IdolSpecialVoice { get; private set; }

            public string IdolSpecialVoiceText { get; private set; }

            public CardRarityBreak RarityBreak { get; private set; }

            public float OffsetX { get; private set; }

            public float OffsetY { get; private set; }

            public float Scale { get; private set; }

            public float RotationDegree { get; private set; }
        }

        /// <summary>
        /// Holds the rarity shown first before the card's real rarity is revealed;
        /// GetStepListInPhaseFinder picks its reveal animation from RarityBefore.
        /// </summary>
        public class CardRarityBreak
        {
            public CardRarityBreak(CardRarity before)
            {
                RarityBefore = before;
            }

            public CardRarity RarityBefore { get; private set; }
        }

        /// <summary>
        /// One step of a phase; a null TriggerName marks a step entered through its state without a
        /// trigger, and SoundList may be null when the step plays no sound.
        /// </summary>
        public class AnimationStepInfo
        {
            public AnimationStepInfo(
                string triggerName,
                string stateName,
                HashSet<AnimationSoundInfo> soundList,
                float skippableTime,
                AnimationSkipInfo skipInfo
            )
            {
                TriggerName = triggerName;
                StateName = stateName;
                SoundList = soundList;
                // The constructor's skippableTime is stored as SkippableFrom.
                SkippableFrom = skippableTime;
                SkipInfo = skipInfo;
            }

            public string TriggerName { get; private set; }

            public string StateName { get; private set; }

            public float SkippableFrom { get; private set; }

            public AnimationSkipInfo SkipInfo { get; private set; }

            public HashSet<AnimationSoundInfo> SoundList { get; private set; }
        }

        public class AnimationSoundInfo
        {
            /// <summary>
            /// ignoreSkip comes before waitUntilFinish in the parameter order, so a call passing
            /// (0, cue, true, true) sets both.
            /// </summary>
            public AnimationSoundInfo(float startTime, SoundCueInfo soundCue, bool ignoreSkip = false, bool waitUntilFinish = false)
            {
                StartTime = startTime;
                SoundCue = soundCue;
                WaitUntilFinish = waitUntilFinish;
                IgnoreSkip = ignoreSkip;
            }

            public float StartTime { get; private set; }

            public SoundCueInfo SoundCue { get; private set; }

            public bool IgnoreSkip { get; private set; }

            public bool WaitUntilFinish { get; private set; }
        }

        /// <summary>
        /// Where a skip lands: TargetStep indexes the list returned by the target phase's
        /// GetStepListInPhase* method, and SeekTime is the time passed with it.
        /// </summary>
        public class AnimationSkipInfo
        {
            public AnimationSkipInfo(GachaAnimationPhase skipPhase, int skipStep, float seekTime)
            {
                TargetPhase = skipPhase;
                TargetStep = skipStep;
                SeekTime = seekTime;
            }

            public GachaAnimationPhase TargetPhase { get; private set; }

            public int TargetStep { get; private set; }

            public float SeekTime { get; private set; }
        }
    }
}
