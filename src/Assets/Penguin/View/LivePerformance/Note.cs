/*
 * Moves and scales one note sprite along its NoteLocus as music time advances. Initialize binds a
 * locus, a lifetime and a NoteCommand, and the note's properties read through to that command.
 * UpdateTransform is then called with the current time: it moves the note from Source toward
 * Target and grows it from zero to its prefab scale between ShowTime and TapTime. The default
 * scale is captured in Awake, before Initialize sets the scale to zero.
 */
using System;
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
    public class Note : MonoBehaviour, LiveLogicDM.INoteInfo, IComparable<LiveLogicDM.INoteInfo>
    {
        [SerializeField]
        private NoteAnimationCurves animationCurves;
        [SerializeField]
        private float appearanceScaleRatio;
        [SerializeField]
        private SpriteRenderer centerImage;

        private NoteLocus locus;
        private int lifetime;
        private Vector2 moveUnit;
        private Vector2 finalScale;
        private Vector2 defaultScale;

        public NoteCommand Command { get; private set; }
        public bool CanUnspawn { get; set; }
        public int PrefabIndex { get { return Command.PrefabIndex; } }
        /// <summary>
        /// The note appears LiveSpeed before it is tapped; for example, TapTime 5000 with LiveSpeed
        /// 1000 gives a ShowTime of 4000.
        /// </summary>
        public int ShowTime { get { return Command.TapTime - LiveLogicDM.LiveSpeed; } }
        public int TapTime { get { return Command.TapTime; } }
        public int TrackIndex { get { return Command.TrackIndex; } }

        public int LongDuration { get { return Command.LongDuration; } }

        public bool IsLongHead { get { return Command.IsLongHead; } }
        public bool IsLongTail { get { return Command.IsLongTail; } }
        public bool IsLong { get { return Command.IsLong; } }

        public bool IsSynchro { get { return Command.IsSynchro; } }

        public bool IsSlide { get { return Command.IsSlide; } }
        public LiveSlideNoteIconType SlideNoteIconType { get { return Command.SlideNoteIconType; } }

        public LiveSkillNoteType SkillNoteType { get { return Command.SkillNoteType;  } }

        public LiveNoteEffect NoteEffect { get { return Command.NoteEffect;  } }

        public void Initialize(NoteLocus locus, int lifetime, NoteCommand cmd)
        {
            this.locus = locus;
            this.lifetime = lifetime;
            Command = cmd;
            // Distance moved per time unit. Position is Source plus moveUnit times the time since
            // ShowTime, so the note reaches Target at TapTime only when lifetime equals LiveSpeed.
            moveUnit = (locus.Target - locus.Source) / lifetime;
            CanUnspawn = false;
            InitGameObject();
        }

        public void UpdateTransform(int t)
        {
            UpdatePosition(t);
            UpdateScale(t);
        }

        public int CompareTo(LiveLogicDM.INoteInfo other)
        {
            // The subtraction orders notes by tap time; a negative result means this note is
            // tapped earlier.
            return TapTime - other.TapTime;
        }

        public Vector3 GetAppearanceScale()
        {
            Vector3 scale = transform.localScale;
            scale.x *= appearanceScaleRatio;
            scale.y *= appearanceScaleRatio;
            return scale;
        }

        public void SetCenterImageVisible(bool visible)
        {
            if (centerImage != null)
                centerImage.enabled = visible;
        }

        /// <summary>
        /// Gives each SpriteRenderer in the hierarchy, including inactive ones, and then this
        /// object's Renderer a descending sorting order starting at order. The value wraps to
        /// initialOrder whenever it reaches 0, and the next unused value is returned so the caller
        /// can continue with the next note. For example, order 2, initialOrder 10 and two sprite
        /// renderers give 2 and 1, then 10 for the renderer, and the method returns 9.
        /// </summary>
        public int SetOrder(int order, int initialOrder)
        {
            var currentOrder = order;
            var spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
            for (var i = 0; i < spriteRenderers.Length; i++) {
                spriteRenderers[i].sortingOrder = currentOrder;
                currentOrder--;
                if (currentOrder <= 0)
                    currentOrder = initialOrder;
            }

            var rd = GetComponent<Renderer>();
            rd.sortingOrder = currentOrder;
            currentOrder--;
            if (currentOrder <= 0)
                currentOrder = initialOrder;

            return currentOrder;
        }

        void UpdatePosition(int t)
        {
            var dt = t - ShowTime;
            // For the first LiveSpeed units after ShowTime, the distance follows PositionCurve
            // evaluated on progress from 0 to 1. After that the note moves linearly at moveUnit
            // per unit.
            if (dt < LiveLogicDM.LiveSpeed)
                transform.localPosition = locus.Source + moveUnit * LiveLogicDM.LiveSpeed * animationCurves.PositionCurve.Evaluate((float)dt / LiveLogicDM.LiveSpeed);
            else
                transform.localPosition = locus.Source + moveUnit * dt;

            Vector3 pos = transform.localPosition;
            // z is forced to 1 on every update, whatever the locus holds.
            pos.z = 1f;
            transform.localPosition = pos;
        }

        void UpdateScale(int t)
        {
            if (t < ShowTime) {
                transform.localScale = Vector2.zero;
            } else if (t > TapTime) {
                transform.localScale = defaultScale;
            } else {
                // The divisor always equals LiveSpeed. For example, ShowTime 4000, TapTime 5000
                // and t 4500 give ScaleCurve a ratio of 0.5.
                var scaleRatio = (float)(t - ShowTime) / (TapTime - ShowTime);
                transform.localScale = defaultScale * animationCurves.ScaleCurve.Evaluate(scaleRatio);
            }
        }

        void InitGameObject()
        {
            transform.localPosition = locus.Source;
            transform.localScale = Vector2.zero;
            InitRotation();
        }


        void InitRotation()
        {
        }

        void Awake()
        {
            // Keeps the prefab's scale before InitGameObject sets it to zero; UpdateScale scales
            // from this value.
            defaultScale = new Vector2(transform.localScale.x, transform.localScale.y);
        }

    }
}
