/*
 * Unity component that owns one Live2D idol. It builds the Cubism model, parameters, parts,
 * physics, meshes, masks, voice, animation and an EventManager, then drives them all from its
 * update loop. Initialize must run before any other call, because OnUpdate does nothing until
 * Initialized is set. Motions load asynchronously and are passed to the EventManager. Voice and
 * motion end notifications are combined so that OnVoiceMotionEnd fires once both have finished. A
 * static list shared by all instances sets each model's base draw order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Live2D.Cubism.Core;
using Penguin.Cubism.Extends;
using Penguin.DM;
using UnityEngine;
using Penguin.Loader;


namespace Penguin.View.Live2D
{
    [ExecuteInEditMode]
    public class IdolModel : ViewBase
    {
        public event Action<string[]> OnTouch;
        public event Action<SoundCueInfo> OnVoiceStart;
        public event Action<SoundCueInfo> OnVoiceEnd;
        public event Action OnMotionEnd;
        public event Action OnVoiceMotionEnd;

        /// <summary>
        /// All initialized models, in draw order. Each model's sorting base is the total renderer
        /// count of the models listed before it.
        /// </summary>
        private static List<IdolModel> modelOrder = new List<IdolModel>();

        public int IdolId
        {
            get { return Suit.IdolId; }
        }

        public bool InNearPosition
        {
            get { return eventManager.InNearPosition; }
        }

        /// <summary>
        /// Also true while a PlayAsync load is still in flight, before the EventManager has started
        /// the group.
        /// </summary>
        public bool IsPlayingAnyMotion
        {
            get { return isLoadingAnyMotion || eventManager.IsPlayingAnyMotion; }
        }

        public Suit Suit { get; private set; }

        public bool Initialized { get; private set; }

        public IdolParameter[] Parameters { get; private set; }

        public Dictionary<string, IdolParameter> ParametersDict { get; private set; }

        public IdolPart[] Parts { get; private set; }

        public Dictionary<string, IdolPart> PartsDict { get; private set; }

        public IdolCoreModel Live2DModel { get; private set; }

        public IdolMeshController MeshController { get; private set; }

        public IdolMaskController MaskController { get; private set; }

        public bool EnableVoice
        {
            set
            {
                if (voice == null)
                {
                    PeLogger.Error("初期化されていません");
                    return;
                }
                voice.EnableVoice = value;
            }
        }

        private IdolPhysics physics;
        private EventManager eventManager;
        private Animation animation;
        private Voice voice;
        private bool isLoadingAnyMotion;
        private bool isVoiceEnd;
        private bool isMotionEnd;

        private int CurrentOrder
        {
            get
            {
                var currentOrder = 0;
                // For example, if the list is A with 10 renderers, then B with 5, then this model,
                // the result is 15.
                for (var i = 0; i < modelOrder.Count && modelOrder[i] != this; i++)
                {
                    currentOrder += modelOrder[i].MeshController.Renderers.Length;
                }
                return currentOrder;
            }
        }

        public void Initialize(Suit suit, CubismMoc mocAsset, TextAsset physics, 
            Texture2D[] textures, string[] parts, Action callback)
        {
            Suit = suit;
            Live2DModel = new IdolCoreModel(mocAsset);
            Parameters = IdolParameter.Create(Live2DModel.UnmanagedModel);
            ParametersDict = Parameters.ToDictionary(x => x.FullName, y => y);
            Parts = IdolPart.Create(Live2DModel.UnmanagedModel);
            PartsDict = Parts.ToDictionary(x => x.FullName, y => y);
            this.physics = new IdolPhysics(physics, Parameters);
            MeshController = IdolMeshController.Create(transform, parts, OnTouchEvent,
                Live2DModel.UnmanagedModel, textures[0]);
            MaskController = new IdolMaskController(MeshController.Renderers);
            voice = new Voice(this, Live2DDM.GetLipSyncConfig(Suit.IdolId));
            voice.SetMouthAnimationEnabled(true);
            animation = GetComponent<Animation>();
            animation.Setup(this, voice);
            // Created last because it needs both the animation and the voice.
            eventManager = new EventManager(animation, voice);

            SetLayer(gameObject.layer);
            
            voice.OnVoiceStart += cueInfo =>
            {
                OnVoiceStart.NullSafeInvoke(cueInfo);
            };
            voice.OnVoiceEnd += cueInfo =>
            {
                OnVoiceEnd.NullSafeInvoke(cueInfo);
                isVoiceEnd = true;
                // OnVoiceMotionEnd needs both flags. PlayTargetEventGroup clears only the flags
                // for the kinds of event the group contains, so a motion-only group finishes on
                // the motion end alone.
                if (isVoiceEnd && isMotionEnd)
                {
                	OnVoiceMotionEnd.NullSafeInvoke();
                }
            };
            eventManager.OnMotionEnd += () =>
            {
                OnMotionEnd.NullSafeInvoke();
                isMotionEnd = true;
                if (isVoiceEnd && isMotionEnd)
                {
                	OnVoiceMotionEnd.NullSafeInvoke();
                }
            };

            var offset = Live2DDM.GetOffsetTransform(Suit.IdolId);
            transform.localPosition = new Vector3(offset.X, offset.Y, 0);
            transform.localScale = Vector3.one * offset.Scale;

            // Added before the first mesh update so that CurrentOrder can find this model in the
            // list.
            modelOrder.Add(this);

            MeshController.OnDynamicDrawableData(Live2DModel.DynamicDrawableData, CurrentOrder);

            isLoadingAnyMotion = false;
			isVoiceEnd = true;
            isMotionEnd = true;

            Initialized = true;

            callback.NullSafeInvoke();
        }

        /// <summary>
        /// Prepares a pooled model for reuse. It clears every external subscriber so that handlers
        /// from the previous owner no longer fire, and restores the offset transform. The
        /// EventManager's reset also makes it discard any PlayAsync load that was still pending.
        /// </summary>
        public void Reset()
        {
            var offset = Live2DDM.GetOffsetTransform(Suit.IdolId);
            transform.localPosition = new Vector3(offset.X, offset.Y, 0);
            transform.localScale = Vector3.one * offset.Scale;

            OnTouch = null;
            OnVoiceStart = null;
            OnVoiceEnd = null;
            OnMotionEnd = null;
            OnVoiceMotionEnd = null;

            voice.Reset();
            animation.Reset();
            eventManager.Reset();
            isLoadingAnyMotion = false;
			isVoiceEnd = true;
            isMotionEnd = true;
        }

        public void SetWaitingAsync(VoiceMotion voiceMotion, DM.Motion moveBackMotion = null)
        {
            LoadAsync(voiceMotion, (EventGroup eventGroup) =>
            {
                SetWaiting(eventGroup);
            });

            if (moveBackMotion != null)
            {
                LoadAsync(moveBackMotion, (MotionEvent motionEvent) =>
                {
                    eventManager.SetMovingBack(motionEvent);
                });
            }
        }

        public void SetWaiting(EventGroup eventGroup)
        {
            eventManager.SetWaiting(eventGroup);
        }

        public void PlayAsync(VoiceMotion voiceMotion)
        {
            // Cancels any pending move-back and blocks taps while the group loads.
            eventManager.StopScheduler();
            eventManager.TapEventEnabled = false;
            isLoadingAnyMotion = true;

            LoadAsync(voiceMotion, (EventGroup eventGroup) =>
            {
                isLoadingAnyMotion = false;

                // Reset or ResetMotion ran after this group was loaded, so the stale group is
                // discarded.
                if (eventManager.ResetFrameCount > eventGroup.LoadFrameCount)
                {
                    return;
                }

                PlayTargetEventGroup(eventGroup);
            });
        }

        public void Play(EventGroup eventGroup)
        {
            eventManager.StopScheduler();
            eventManager.TapEventEnabled = false;
            PlayTargetEventGroup(eventGroup);
        }

        public void EndSeek()
        {
            eventManager.EndSeek();
        }

        public void SetLayer(int layer, Transform parent = null)
        {
            parent = parent ?? transform;

            parent.gameObject.layer = layer;
            for (var i = 0; i < parent.childCount; i++)
            {
                SetLayer(layer, parent.GetChild(i));
            }
        }

        public void SetLipSyncEnabled(bool enabled)
        {
            voice.SetMouthAnimationEnabled(enabled);
        }

        public void ResetMotion()
        {
            isVoiceEnd = true;
            isMotionEnd = true;
            eventManager.ResetMotion();
        }

        public void ResetStandingPosition()
        {
            animation.ResetStandingPosition();
        }

        /// <summary>
        /// Sorts by descending world z. The difference is truncated to int, so models less than one
        /// unit apart compare as equal.
        /// </summary>
        public void SortModelOrderFromPosition()
        {
            modelOrder.Sort((model1, model2) =>
            {
                return (int)(model2.transform.position.z - model1.transform.position.z);
            });
        }

        /// <summary>
        /// Removes the model from the shared order list so that the remaining models' draw orders
        /// no longer count its renderers.
        /// </summary>
        protected override void OnFinish()
        {
            modelOrder.Remove(this);

            if (Live2DModel != null)
            {
                Live2DModel.ReleaseUnmanaged();
                Live2DModel = null;
            }

            if (MaskController != null)
            {
                MaskController.OnDestroy();
            }

            if (MeshController != null)
            {
                Destroy(MeshController.Texture);
            }
        }

        protected override void OnUpdate()
        {
            if (!Initialized)
            {
                return;
            }

            // Events run first so that the motions and voices they start are applied in this
            // frame's animation and lip sync, before the parameters are pushed to Live2D.
            eventManager.Update();
            animation.OnUpdate();

            voice.UpdateLipSync();

            UpdateLive2D();
        }

        private void UpdateLive2D()
        {
            Live2DModel.UpdateParametersAndParts(Parameters, Parts);
            MeshController.OnDynamicDrawableData(Live2DModel.DynamicDrawableData, CurrentOrder);

            physics.OnUpdate(Parameters);
            MaskController.OnUpdate();
        }

		/// <summary>
		/// Physics also steps on Unity's fixed timestep, separately from the per-frame OnUpdate in
		/// UpdateLive2D.
		/// </summary>
		private void FixedUpdate()
        {
            physics.OnFixedUpdate(Parameters);
        }

        private void OnTouchEvent(string[] names)
        {
            // Touches are ignored while a motion blocks taps or while the model is between its
            // normal and near positions.
            if (!eventManager.TapEventEnabled || eventManager.IsMoving)
            {
                return;
            }
            OnTouch.NullSafeInvoke(names);
        }

        private void LoadAsync(VoiceMotion voiceMotion, Action<EventGroup> callback)
        {
            EventGroupFactory.CreateFromVoiceMotionAsync(voiceMotion, (eventGroup) =>
            {
                callback.NullSafeInvoke(eventGroup);
            });
        }

        private void LoadAsync(DM.Motion motion, Action<MotionEvent> callback)
        {
            AssetLoader.LoadAsync<MotionClip>(motion.Path, (clip) =>
            {
                // Wrapped as a MotionEvent at time 0, which is how the move-back motion is stored
                // and run.
                var motionEvent = new MotionEvent(0, clip, motion);
                callback.NullSafeInvoke(motionEvent);
            });
        }

        private void PlayTargetEventGroup(EventGroup eventGroup)
        {
            isVoiceEnd = !eventGroup.Events.Any(x => x is VoiceEvent);
			isMotionEnd = !eventGroup.Events.Any(x => x is MotionEvent);
            
			eventManager.IsPlayingAnyMotion = true;
            eventManager.Play(eventGroup);
        }
    }
}
