/*
 * Shows an idol's Live2D model on the card screen, drawn by its own camera into a screen-sized
 * RenderTexture. LoadAsset starts the model creation and the touch effect load together. When the
 * model arrives, SetupIdolModel parents it, applies its UI offset, hooks touches and starts its
 * waiting motion. Voice motions reach the model from direct PlayAsync calls, from EntryPoint
 * VoiceMotion changes after BindEntryPoint, and from touches on hit areas.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Effect;
using Penguin.View.Live2D;
using Penguin.Loader;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Card
{
	/// <summary>
    /// Live2D 表示
    /// </summary>
    public class Live2D : ViewBase
    {
        /// <summary>
        /// EntryPoint
        /// </summary>
        private EntryPoint entryPoint;

        /// <summary>
        /// Live2Dを描画するカメラ
        /// </summary>
        [SerializeField]
        private Camera live2dCamera;

        /// <summary>
        /// Live2Dカメラが描画するRenderTexture
        /// </summary>
        private RenderTexture renderTexture;

        /// <summary>
        /// アイドルモデル
        /// </summary>
        private IdolModel idolModel;

        /// <summary>
        /// タッチ演出
        /// </summary>
        private Live2DTouchEffect touchEffect;

        /// <summary>
        /// スクリーンの幅
        /// </summary>
        private int screenWidth;

        /// <summary>
        /// スクリーンの高さ
        /// </summary>
        private int screenHeight;

        /// <summary>
        /// Live2Dカメラが描画するRenderTextureを取得する
        /// </summary>
        public RenderTexture RenderTexture
        {
            get
            {
                // Created on first access at the screen size of that moment, with 0 depth bits;
                // nothing here resizes it when the screen changes.
                if (this.renderTexture == null)
                {
                    this.renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
                }

                return this.renderTexture;
            }
        }

        /// <summary>
        /// モーションを再生中かどうか取得する
        /// </summary>
        public bool IsPlayingAnyMotion
        {
            // Reports false until SetupIdolModel has stored a model.
            get { return this.idolModel != null ? this.idolModel.IsPlayingAnyMotion : false; }
        }

        /// <summary>
        /// 親を登録する
        /// </summary>
        /// <param name="e">EntryPoint</param>
        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
            // From here on, every change of the shared VoiceMotion value is played on idolModel,
            // which is set only after LoadAsset's model callback has run.
            this.entryPoint.VoiceMotion.Bind(this.OnChangeVoiceMotion);
        }

        public IAsyncOperation LoadAsset()
        {
            var tasks = new List<IAsyncOperation>();

            // キャライメージ
            tasks.Add(Live2DFactory.CreateIdolModel(CardLive2DDM.GetSuit(), (model) => this.SetupIdolModel(model)));

            // touchEffect is assigned synchronously here, while idolModel is assigned later by the
            // SetupIdolModel callback passed to CreateIdolModel.
            this.touchEffect = Live2DTouchEffect.Initialize(this.transform);
            tasks.Add(this.touchEffect.LoadAssets());

            // Both loads run at once, and the returned operation combines them, so waiting on it
            // covers the model and the touch effect.
            return new MixedAsyncOperation(tasks.ToArray());
        }

        public void PlayAsync(VoiceMotion voiceMotion)
        {
            this.idolModel.PlayAsync(voiceMotion);
        }

        public void ResetMotion()
        {
            // The Vox sound category is stopped before the null check, so voice playback is cut
            // even when no model exists yet.
            Sound.Instance.Stop(DM.Dbapi.SoundCategory.Vox);
            if (this.idolModel == null) { return; }
            this.idolModel.ResetMotion();
        }

        /// <summary>
        /// 位置をリセットする
        /// </summary>
        public void ResetStandingPosition()
        {
            if (this.idolModel == null) { return; }
            this.idolModel.ResetStandingPosition();
        }

        /// <summary>
        /// Awake処理
        /// </summary>
        protected override void OnAwake()
        {
            // The camera draws into the lazily created RenderTexture instead of the screen.
            this.live2dCamera.targetTexture = this.RenderTexture;
        }

        /// <summary>
        /// Update処理
        /// </summary>
        protected override void OnUpdate()
        {
            // 画面サイズが切り替わった時に、Live2Dがアスペクト比によって中央にならない問題に対応
            // カメラをorthographicを使ってアスペクト比に調整した場合の中央のポジションを求める
            // カメラのorthographicSizeが 5 固定で、orthographic=trueの場合は
            // 中央になる場合は amountX = -(height * aspect * 0.5) になる
            // 注意）
            // aspect = width / height になる
            // 見た目のレイアウトが崩れるため、orthographicは変更しない
            if (this.screenWidth != Screen.width || this.screenHeight != Screen.height)
            {
                // The size fields start at 0, so the first update with a real screen size always
                // applies this. Example: 1920x1080 gives 1920/1080*5*0.5 ≈ 4.44, so x becomes
                // about -4.44, and y and z are kept.
                var position = this.transform.position;
                position.x = -((float)Screen.width / (float)Screen.height * 5f * 0.5f);
                this.transform.position = position;

                this.screenWidth = Screen.width;
                this.screenHeight = Screen.height;
            }
        }

		/// <summary>
        /// 再生中のボイスが変更になった時の処理
        /// </summary>
        /// <param name="s">s</param>
        /// <param name="e">e</param>
        private void OnChangeVoiceMotion(object s, Jackpot.PropertyChangedEventArgs<VoiceMotion> e)
        {
            this.idolModel.PlayAsync(e.NewValue);
        }

        /// <summary>
        /// キャラの取得後の初期化処理
        /// </summary>
        /// <param name="idolModel">IdolModel</param>
        private void SetupIdolModel(IdolModel idolModel)
        {
            this.idolModel = idolModel;
            // worldPositionStays is false, so the offsets set next are relative to this view.
            idolModel.transform.SetParent(this.transform, false);

            // UI画面でのトランスフォーム情報を取得して再現
            var uiSceneOffsetTransform = Live2DDM.GetUISceneOffsetTransform(idolModel.IdolId);
            // The per-idol offset gives the local X and Y with z at 0, and its Scale is applied
            // equally to all three axes.
            this.idolModel.transform.localPosition = new Vector3(uiSceneOffsetTransform.X, uiSceneOffsetTransform.Y, 0f);
            this.idolModel.transform.localScale = Vector3.one * uiSceneOffsetTransform.Scale;
            // タッチ反応
            idolModel.OnTouch += this.OnTouch;
            idolModel.SetWaitingAsync(CardLive2DDM.GetWaitingVoiceMotion());
        }

        /// <summary>
        /// キャラをタッチした際のイベント
        /// </summary>
        /// <param name="names">タッチした当たり判定配列</param>
        private void OnTouch(string[] names)
        {
            // The names of the touched hit areas choose the voice motion, and the effect plays at
            // the current input position for this idol.
            this.idolModel.PlayAsync(CardLive2DDM.GetTouchVoiceMotion(names));
            this.touchEffect.Play(ScreenUtility.GetInputPosition(), false, this.idolModel.IdolId, false);
        }
    }
}
