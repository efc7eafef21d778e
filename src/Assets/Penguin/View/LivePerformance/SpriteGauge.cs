/*
 * Feeds a gauge shader through material properties. Awake passes the sprite's left and right
 * border widths as fractions, SetScale passes the width-to-height ratio along with the transform
 * scale, and SetTexture sets the sprite texture. Every frame, Update pushes the clamped Value, and
 * OnValidate does the same in the editor when the inspector changes.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {

    /// <summary>
    /// スプライトで六角ゲージを表示するクラス。
    /// </summary>
    public class SpriteGauge : MonoBehaviour {

        #region SerializeField

        /// <summary>
        /// ゲージのマテリアル。
        /// </summary>
        [SerializeField]
        private Material gaugeMaterial;

        /// <summary>
        /// ゲージの量。
        /// </summary>
        [SerializeField]
        [Range(0f, 1f)]
        private float gaugeValue;

        /// <summary>
        /// 左右の幅を計算するためにゲージのスプライトを保持する。
        /// </summary>
        [SerializeField]
        private SpriteRenderer gaugeSpriteRenderer;

        #endregion

        /// <summary>
        /// ゲージのスプライト。
        /// </summary>
        private Sprite gaugeSprite;

        /// <summary>
        /// ゲージの量。
        /// </summary>
        public float Value {
            get { return gaugeValue; }
            set { gaugeValue = value; }
        }

        /// <summary>
        /// ゲージの縦幅と横幅を設定する。
        /// </summary>
        /// <param name="scale">ゲージの縦幅と横幅。</param>
        public void SetScale(Vector3 scale) {
            transform.localScale = scale;
            // For example, a scale of (4, 2, 1) sends _Scaling = 2. A y of 0 would divide by zero.
            var s = scale.x / scale.y;
            gaugeMaterial.SetFloat("_Scaling", s);
        }

        /// <summary>
        /// マテリアルにゲージのスプライトを設定する。
        /// </summary>
        /// <param name="texture">ゲージのスプライト。</param>
        public void SetTexture(Texture texture) {
            gaugeMaterial.SetTexture("_SpriteTex", texture);
        }

        /// <summary>
        /// フレームワークの Awake メソッド。
        /// 必要な値を設定する。
        /// </summary>
        private void Awake() {
            // When either reference is missing, only the border properties are skipped; the error
            // is logged instead.
            if (gaugeMaterial == null || gaugeSpriteRenderer == null) {
                PeLogger.Error("SpriteGauge: SerializeField is not attached.");
                return;
            }

            var sprite = gaugeSpriteRenderer.sprite;
            // Sprite.border is ordered (left, bottom, right, top) in pixels. For example, a left
            // border of 20 on a 200-pixel-wide rect gives 0.1.
            var leftWidth = sprite.border.x / sprite.rect.width;
            var rightWidth = sprite.border.z / sprite.rect.width;
            gaugeMaterial.SetFloat("_LeftWidth", leftWidth);
            gaugeMaterial.SetFloat("_RightWidth", rightWidth);
        }

        /// <summary>
        /// フレームワークの Update メソッド。
        /// マテリアルにゲージの量を設定する。
        /// </summary>
        private void Update() {
            // The Range attribute limits only the inspector. The Value setter accepts any float,
            // so it is clamped here before it reaches the shader.
            var value = Mathf.Clamp01(gaugeValue);
            gaugeMaterial.SetFloat("_Value", value);
        }

        /// <summary>
        /// inspectorの値が変更された時に呼ばれる。
        /// デバッグの為だけに存在。
        /// </summary>
        private void OnValidate() {
            if (gaugeMaterial == null) {
                return;
            }
            var value = Mathf.Clamp01(gaugeValue);
            gaugeMaterial.SetFloat("_Value", value);
        }
    }
}
