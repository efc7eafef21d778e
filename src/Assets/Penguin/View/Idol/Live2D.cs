/*
 * Hosts the idol's animated model for the idol scenes: a camera renders it into a screen-sized
 * render texture that other UI can display. LoadAsset loads the touch effect and builds the model
 * for a card's suit under one combined operation. When the model arrives it replaces any previous
 * one and is positioned by per-idol offsets. SetupIdolModel then hooks touches, starts the waiting
 * motion and records CurrentCardId before the caller's callback runs. A touch plays a voice motion
 * picked from the touched part names, using a different table in the heart link subscene, plus a
 * touch effect at the input point. OnUpdate moves the object horizontally whenever the screen size
 * changes.
 */
using System.Collections.Generic;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Effect;
using Penguin.View.Live2D;
using UnityEngine;

namespace Penguin.View.Idol
{
    /// <summary>
    /// アイドルのシーン用の3Dモデルコンポーネント
    /// </summary>
    public class Live2D : ViewBase
    {
        /// <summary>
        /// OnTouch uses it to check the active subscene, so it must be bound before a touch
        /// arrives.
        /// </summary>
        private EntryPoint entryPoint = null;

        [SerializeField]
        private Camera live2dCamera = null;

        /// <summary>
        /// Created lazily on the first RenderTexture access, sized to the screen at that moment.
        /// </summary>
        private RenderTexture renderTexture = null;

        private IdolModel idolModel = null;

        /// <summary>
        /// スーツ変更中か確認
        /// </summary>
        /// <value>The is setting suit change.</value>
        private bool isSettingUpIdol = false;

        private Live2DTouchEffect touchEffect = null;

        public RenderTexture RenderTexture
        {
            get
            {
                if(this.renderTexture  == null)
                {
                    // A depth of 0 means Unity allocates no depth buffer for this texture.
                    this.renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
                }

                return this.renderTexture;
            }
        }

        /// <summary>
        /// 現在、プリセットしているカードIDを返す
        /// </summary>
        /// <value>The current card identifier.</value>
        public int CurrentCardId { get; private set; }

        /// <summary>
        /// 再生中かを返す
        /// </summary>
        /// <value><c>true</c> if this instance is playing any motion; otherwise, <c>false</c>.</value>
        public bool IsPlayingAnyMotion
        {
            get
            {
                // NullはfalseになりIsPlayingAnyMotionはfalseを返す
                return idolModel != null ? this.idolModel.IsPlayingAnyMotion : false;
            }
        }

        /// <summary>
        /// Exists check
        /// </summary>
        /// <value><c>true</c> if this instance has idol model; otherwise, <c>false</c>.</value>
        public bool ExistsIdolModel
        {
            get
            {
                return idolModel != null ? true : false;
            }
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
            // -1 marks that no card is loaded yet; SetupIdolModel overwrites it once a model is
            // ready.
            this.CurrentCardId = -1;
        }

        /// <summary>
        /// 渡されたカードIDの3Dモデルを発表する
        /// </summary>
        /// <returns>The asset.</returns>
        /// <param name="cardId">Card identifier.</param>
        /// <param name="callback">Callback.</param>
        public IAsyncOperation LoadAsset(int cardId, System.Action callback = null)
        {
            // The touch effect and the model load are grouped in one MixedAsyncOperation so
            // callers can wait on both; the callback passed here runs from SetupIdolModel once the
            // model exists, not when the combined operation completes.
            List<IAsyncOperation> operations = new List<IAsyncOperation>();

            this.touchEffect = Live2DTouchEffect.Initialize(this.transform);
            operations.Add(this.touchEffect.LoadAssets());
            operations.Add(Live2DFactory.CreateIdolModel(IdolLive2DDM.GetSuit(cardId), (idolModel) =>
            {
                // The previous model is destroyed only when the new one arrives, so it stays in
                // place during loading.
                if (this.idolModel != null)
                {
                    Destroy(this.idolModel.gameObject);
                    this.idolModel = null;
                }

                this.idolModel = idolModel;

                // The idol's offset supplies the local X/Y position, and Scale multiplies all
                // three axes evenly, e.g. Scale 1.2 gives (1.2, 1.2, 1.2).
                var offset = Live2DDM.GetUISceneOffsetTransform(idolModel.IdolId);
                this.idolModel.transform.localPosition = new Vector3(offset.X, offset.Y, 0);
                this.idolModel.transform.localScale = Vector3.one * offset.Scale;
                // Parenting with worldPositionStays false keeps the local position and scale just
                // set as values relative to this transform.
                idolModel.transform.SetParent(this.transform, false);

                SetupIdolModel(cardId, idolModel, callback);
            }));

            return new MixedAsyncOperation(operations.ToArray());
        }

        public void ResetMotion()
        {
            // ボイス停止
            Sound.Instance.Stop(SoundCategory.Vox, false);

            // The voice is stopped even when no model is loaded; only the motion reset needs a
            // model.
            if (this.idolModel == null)
            {
                return;
            }

            this.idolModel.ResetMotion();
        }
        
        public void ResetStandingPosition()
        {
            if (this.idolModel == null)
            {
                return;
            }

            this.idolModel.ResetStandingPosition();
        }

        /// <summary>
        /// 指定したモーションを3D上のアイドルに再生
        /// </summary>
        public void PlayAsync(VoiceMotion voiceMotion)
        {
            this.idolModel.PlayAsync(voiceMotion);
        }

        protected override void OnAwake()
        {
            // The camera writes into the lazily created texture from awake on, so anything showing
            // RenderTexture shows this camera's output.
            this.live2dCamera.targetTexture = this.RenderTexture;
        }

        private int screenWidth = 0;
        private int screenHeight = 0;
        protected override void OnUpdate()
        {
            // The cached sizes start at 0, so this runs on the first update and afterwards only
            // when the screen width or height changes.
            if(this.screenWidth != Screen.width || this.screenHeight != Screen.height)
            {
                var pos = this.transform.position;
                // x becomes minus the aspect ratio times 5, halved; for a 1920x1080 screen that is
                // -(1.778 * 5) / 2 ≈ -4.44, while y and z keep their values.
                pos.x = -(((float)Screen.width / (float)Screen.height) * 5f/*orthographicSize*/) / 2f;
                this.transform.position = pos;

                this.screenWidth = Screen.width;
                this.screenHeight = Screen.height;
            }
        }

        private void SetupIdolModel(int cardId, IdolModel idolModel, System.Action callback = null)
        {
            // Hooks touches on the freshly built model; OnTouch plays motions on this.idolModel,
            // which is this model by now.
            idolModel.OnTouch += this.OnTouch;

            // 待機モーションの開始
            idolModel.SetWaitingAsync(IdolLive2DDM.GetWaitingVoiceMotion());

            // 読み込んだCardIdの保持
            this.CurrentCardId = cardId;

            // The callback runs last, after CurrentCardId is updated, so callers already see the
            // new id.
            ActionExtends.NullSafeInvoke(callback);
        }

        /// <summary>
        /// Called when on touch.
        /// </summary>
        /// <param name="names">Names.</param>
        private void OnTouch(string[] names)
        {
            // The heart link subscene uses the friendship touch motions; every other subscene uses
            // the standard touch motions.
            if (this.entryPoint.SubSceneController.GetActiveSubScene().name == SubSceneInfo.HeartLink.SubSceneName)
            {
                this.idolModel.PlayAsync(IdolFriendshipDM.GetTouchVoiceMotion(names));
            }
            else
            {
                this.idolModel.PlayAsync(IdolLive2DDM.GetTouchVoiceMotion(names));
            }
            // The touch effect plays at the current input position for every touch, whichever
            // motion table was used.
            this.touchEffect.Play(ScreenUtility.GetInputPosition(), false, idolModel.IdolId);
        }
    }
}
