/*
 * Puts a Live2D idol model into a story scene as a scenario object and drives its layer, voice,
 * lip sync and motions. LoadResource turns the resource string into a suit ID and builds the model
 * asynchronously, marking the loader's state manager as loading until the model is parented.
 * Layer, voice and lip-sync calls only reach the model after that callback has run. A motion
 * request is held while the object is hidden, replayed on enable, and applied one frame later.
 * Start and end of each motion are reported to the scenario status manager.
 */
using System;
using Jackpot;
using Jigbox.NovelKit;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Live2D;
using UnityEngine;
using Constant = Penguin.DM.Dbapi.Constant;

namespace Penguin.View.Story
{
    public class AdvObjectLive2D : AdvObjectBase, IAdvObjectLayer
    {
        protected TweenSingle alphaTween = new TweenSingle();
        /// <summary>
        /// Suit ID parsed from the resource string in LoadResource.
        /// </summary>
        private int suitId;

        /// <summary>
        /// Motion request stored while the object is inactive. OnEnable runs it, and it clears
        /// itself, so only the latest request survives.
        /// </summary>
        private Action reserveMotionApplyAction;
        private Penguin.View.Live2D.IdolModel idolModel;
        /// <summary>
        /// Taken from the engine on the first motion request that finds an event group. It receives
        /// MotionStart and MotionEnd.
        /// </summary>
        private AdvScenarioStatusManager statusManager;
        /// <summary>
        /// Local z from the previous frame, used by Update to detect depth changes.
        /// </summary>
        private float prevZPosition;

        public AdvObjectLive2D()
        {
        }

        public int Layer
        {
            get
            {
                // Before the model exists, this logs and falls back to this object's own layer.
                if ( idolModel == null )
                {
                    PeLogger.Error( string.Format( "ロードが完了していないのにレイヤーを参照しようとしています。\n キャラクターID:{0}", Id ) );
                    return gameObject.layer;
                }
                return idolModel.gameObject.layer;
            }
            set
            {
                if ( idolModel == null )
                {
                    PeLogger.Error( string.Format( "ロードが完了していないのにレイヤーを変更しようとしています。loadwaitコマンドより前に記述してください。\n キャラクターID:{0}", Id ) );
                    return;
                }
                // The layer is set on the wrapper, on the model root, and through the model's own
                // SetLayer.
                gameObject.layer = value;
                idolModel.gameObject.layer = value;
                idolModel.SetLayer( value );
            }
        }

        public override Material Material
        {
            get { return null; }
            set { }
        }

        public bool EnableVoice
        {
            set
            {
                if ( idolModel == null )
                {
                    return;
                }

                idolModel.EnableVoice = value;
            }
        }

        public void SetLipSyncEnabled( bool enabled )
        {
            if ( idolModel == null )
            {
                return;
            }

            idolModel.SetLipSyncEnabled( enabled );
        }

        public override void Init( int id, AdvObjectBase.ObjectType type, AdvObjectSetting.ObjectSetting setting )
        {
            base.Init( id, type, setting );
            // Init places the object one unit forward and leaves it inactive, so the first Show
            // triggers OnEnable.
            base.transform.position = Vector3.forward;

            base.gameObject.SetActive( false );
        }

        public override void Show()
        {
            gameObject.SetActive( true );
        }

        public override void Hide()
        {
            gameObject.SetActive( false );
        }

        public override void LoadResource( Jigbox.NovelKit.IAdvResourceLoader loader, string suitIdStr )
        {
            // A non-numeric string or an unknown suit logs and returns before LoadStart, so the
            // loader state is never changed.
            if ( !int.TryParse( suitIdStr, out suitId ) )
            {
                PeLogger.Error( "Live2DModelが読み込めませんでした。正しいsuitIdを指定してください" + suitIdStr );
                return;
            }
            var suit = StoryLive2DDM.GetSuit( suitId );
            if ( suit == null )
            {
                PeLogger.Error( "Live2DModelが読み込めませんでした。正しいsuitIdを指定してください" + suitId );
                return;
            }

            var scenearioLoader = ( AdvPenguinResourceLoader )loader;
            // LoadEnd is called only in the creation callback, after the model is parented and its
            // events are hooked.
            scenearioLoader.StateManager.LoadStart();
            Penguin.View.Live2D.Live2DFactory.CreateIdolModel( suit, ( model ) =>
            {
                idolModel = model;

                model.transform.SetParent( this.transform, false );
                // When a voice ends, its cue name is passed to the sound manager.
                model.OnVoiceEnd += ( cueInfo ) =>
                {
                    SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.EndLive2dVoice( cueInfo.CueName );
                };
                model.OnMotionEnd += this.OnMotionEnd;
                scenearioLoader.StateManager.LoadEnd();
            } );
        }

        /// <summary>
        /// モーション終了に伴うキャンセル
        /// </summary>
        public void MotionEnd()
        {
            if ( idolModel != null )
            {
                idolModel.EndSeek();
            }
        }

        /// <summary>
        /// This is subscribed to the model's motion-end event, and DelayMotion also calls it
        /// directly when a motion is replaced.
        /// </summary>
        public void OnMotionEnd()
        {
            if ( statusManager != null )
            {
                statusManager.MotionEnd();
            }
        }

        public void MotionChange( Jigbox.NovelKit.AdvMainEngine engine, string motion, bool isIdleMotion )
        {
            // The motion name is loaded as an EventGroup. An unknown name makes the call do
            // nothing.
            var eventGroup = ( ( AdvPenguinResourceLoader )engine.Loader ).Load<EventGroup>( motion );
            if ( eventGroup == null )
            {
                return;
            }
            if ( statusManager == null )
            {
                statusManager = engine.StatusManager as AdvScenarioStatusManager;
            }

            //Hideされていたら、ShowされたタイミングでMotionを設定する
            if ( !gameObject.activeSelf )
            {
                // A later request while hidden overwrites this one.
                reserveMotionApplyAction = () =>
                {
                    DelayMotion( isIdleMotion, eventGroup );
                    reserveMotionApplyAction = null;
                };
                return;
            }

            DelayMotion( isIdleMotion, eventGroup );
        }

        private void OnEnable()
        {
            reserveMotionApplyAction.NullSafeInvoke();
        }

        private void Update()
        {
            // The model is re-sorted only when z changes. For example, z moving from 1 to 0.5
            // re-sorts once, and later frames with 0.5 skip it.
            if (prevZPosition != this.localTransform.localPosition.z)
            {
                idolModel.SortModelOrderFromPosition();
            }

            prevZPosition = this.localTransform.localPosition.z;
        }

        private void DelayMotion( bool isIdleMotion, EventGroup eventGroup )
        {
            //Loaderが設定してからじゃないとダメなのでフレームスキップ実行
            Scheduler.DelayFrame( () =>
            {
                // A running motion is reported as ended first, so the status manager sees the end
                // before the next start.
                if ( idolModel.IsPlayingAnyMotion )
                {
                    OnMotionEnd();
                }

                EnableVoice = true;

                // An idle motion becomes the waiting motion without MotionStart. Any other motion
                // plays and reports a start.
                if ( isIdleMotion )
                {
                    idolModel.SetWaiting( eventGroup );
                }
                else
                {
                    idolModel.Play( eventGroup );
                    statusManager.MotionStart();
                }

            } );
        }
    }
}
