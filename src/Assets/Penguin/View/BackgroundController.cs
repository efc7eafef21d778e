/*
 * Drives a full-screen RawImage background that shows either a loaded picture or a procedural
 * "system" background, which a shader material draws into an offscreen render texture.
 * LoadBackground fetches the asset for a theme and passes its callback a texture, or null in the
 * system case, which a caller can pass on to SetImage. SetImage then either centres and scales the
 * picture, optionally routing it through the inherited Gaussian blur at half resolution, or
 * stretches the render texture and blits the material into it. OnAwake must run first, because it
 * creates the render texture, the per-cell info data and the blur settings that the other methods
 * read. Refresh switches the current mode between landscape and portrait, and OnFinish destroys
 * the render texture and the instantiated material.
 */
using System;
using Penguin.Extends;
using Penguin.View.Common.Effect;
using UnityEngine;
using UnityEngine.UI;
using Penguin.DM;

namespace Penguin.View
{
    /// <summary>
    /// 背景制御.
    /// </summary>
    public class BackgroundController : GaussianBlur
    {
        /// <summary>
        /// Reference resolution: the system background is always rendered 640 high, and Resize
        /// gives pictures of exactly 1136×640 their own scaling.
        /// </summary>
        private static readonly Vector2 TextureSize = new Vector2(1136f, 640f);

        /// <summary>
        /// Side of the square info grid; InfoSize below is its cell count, 32 × 32 = 1024, which
        /// matches both infoMap and the info texture.
        /// </summary>
        private static readonly int InfoLength = 32;

        private static readonly int InfoSize = InfoLength * InfoLength;

        /// <summary>
        /// Tile size in pixels; the shader receives its reciprocal, 1/54 ≈ 0.0185.
        /// </summary>
        private static readonly int BlockSize = 54;

        private static readonly float BlockSpeed = 5f;

        /// <summary>
        /// Used in OnAwake's info-map formula; at 0.5 the red channel works out to exactly the sine
        /// of a random value.
        /// </summary>
        private static readonly float DisplayRate = 0.5f;

        private static readonly float SubColorRate = 0.7f;

        private static readonly float TileMoveSpeed = 0.2f;

        private UnityEngine.UI.RawImage image;

        private UnityEngine.Material systemMaterial;

        /// <summary>
        /// Point-filtered texture that receives infoMap and is bound to the material as _InfoTex.
        /// </summary>
        private UnityEngine.Texture2D systemInfoColorTexture;

        private float time;

        /// <summary>
        /// One colour per grid cell, filled once in OnAwake and uploaded again on every
        /// SetImage(null).
        /// </summary>
        private UnityEngine.Color[] infoMap;

        private float displayScale;

        /// <summary>
        /// Offscreen target for the system background, 640 high at the screen's aspect ratio.
        /// </summary>
        private RenderTexture renderTexture;

        private RectTransform imageRect;

        private float aspect;

        /// <summary>
        /// Rotation for the system shader, stored so that SetSystemBackgroundParams reapplies it
        /// after a material reload.
        /// </summary>
        private float angle;

        /// <summary>
        /// Blur処理必要か.
        /// </summary>
        [SerializeField]
        private bool isBlur;

        /// <summary>
        /// Blurマテリアル.
        /// </summary>
        [SerializeField]
        private Material blurMaterial;

        /// <summary>
        /// Blur用テクスチャ.
        /// </summary>
        private Texture baseTexture;

        /// <summary>
        /// Blur結果テクスチャ.
        /// </summary>
        private RenderTexture destTexture;

        /// <summary>
        /// 画像テクスチャ.
        /// </summary>
        public override Texture SourceTexture
        {
            get { return baseTexture; }
        }

        /// <summary>
        /// Blurテクスチャ.
        /// </summary>
        public override RenderTexture DestTexture
        {
            get { return destTexture; }
        }

        /// <summary>
        /// Blurするかどうか.
        /// </summary>
        public bool IsBlur
        {
            get { return isBlur; }
            set { isBlur = value; }
        }

        /// <summary>
        /// 背景テクスチャ読み込み.
        /// </summary>
        public IAsyncOperation LoadBackground(BackgroundTheme bgTheme, Action<Texture2D> callback = null)
        {
            // The system branch reports a null texture, and SetImage(null) treats null as "show
            // the render texture".
            if (bgTheme.IsSystemBackground)
            {
                return this.LoadSystemBackground(bgTheme, () => callback.NullSafeInvoke(null));
            }
            else
            {
                return Loader.AssetLoader.LoadAsync<Texture2D>(bgTheme.ImageBackgroundPath, (Texture2D tex) => callback.NullSafeInvoke(tex));
            }
        }

        /// <summary>
        /// 画像オブジェクトのテクスチャを変更.
        /// </summary>
        public void SetImage(Texture2D texture)
        {
            if (texture != null)
            {
                if (this.isBlur)
                {
                    this.baseTexture = texture;
                    if(this.destTexture != null)
                    {
                        this.destTexture.Release();
                    }
                    // The blur target is half the source size, e.g. 1136×640 → 568×320; any
                    // previous target is released first so its GPU memory is not kept.
                    this.destTexture = new RenderTexture(SourceTexture.width / 2, SourceTexture.height / 2, 0);
                    this.image.texture = this.destTexture;

                    // Runs the inherited per-frame update immediately, once the new source and
                    // destination are in place.
                    OnUpdate();
                }
                else
                {
                    this.image.texture = texture;
                }
                // Centres the image at the texture's native pixel size; Resize then scales it to
                // the canvas.
                this.imageRect.anchorMax = Vector2.one * 0.5f;
                this.imageRect.anchorMin = this.imageRect.anchorMax;
                this.imageRect.sizeDelta = new Vector2(texture.width, texture.height);
                this.Resize();
            }
            else
            {
                // Null means system background: the render texture is stretched to fill the parent
                // at scale 1.
                this.image.texture = this.renderTexture;
                this.imageRect.anchorMax = Vector2.one;
                this.imageRect.anchorMin = Vector2.zero;
                this.imageRect.sizeDelta = Vector2.zero;
                this.imageRect.localScale = Vector3.one;
                if (this.systemMaterial != null)
                {
                    // Only once the material has loaded: the info map is uploaded, and the
                    // material renders the render texture back onto itself.
                    this.systemInfoColorTexture.SetPixels(0, 0, InfoLength, InfoLength, this.infoMap);
                    this.systemInfoColorTexture.Apply();
                    this.systemMaterial.SetTexture("_InfoTex", systemInfoColorTexture);
                    Graphics.Blit(this.renderTexture, this.renderTexture, systemMaterial);
                }
            }
        }

        /// <summary>
        /// この機能を破棄する.
        /// </summary>
        public void DisableController()
        {
            image.texture = null;
            enabled = false;
        }

        /// <summary>
        /// 回転.
        /// </summary>
        /// <param name="isVertical">縦(true).</param>
        public void Refresh(bool isVertical)
        {
            // Picture mode rotates the RectTransform, and system mode instead passes the angle to
            // the shader, with the opposite sign.
            if (this.image.texture != this.renderTexture)
            {
                this.image.rectTransform.localEulerAngles = isVertical ? Vector3.forward * 90f : Vector3.zero;
                // In portrait the size is (1136·1136/640, 1136) ≈ (2016.4, 1136), which keeps the
                // 1136:640 ratio once rotated by 90°.
                this.image.rectTransform.sizeDelta = isVertical ? new Vector2(TextureSize.x * TextureSize.x / TextureSize.y, TextureSize.x) : TextureSize;
            }
            else
            {
                this.angle = isVertical ? -90f : 0f;
                this.systemMaterial.SetFloat("_Angle", this.angle);
            }
        }

        /// <summary>
        /// 背景用のレンダーテクスチャの確保とマテリアルの確保を行う.
        /// </summary>
        /// <remarks>シーンレンダリング後にレンダーテクスチャに描き込み行う</remarks>
        protected override void OnAwake()
        {
            this.image = GetComponent<RawImage>();
            this.image.color = Color.white;

            this.imageRect = this.image.transform as RectTransform;
            // Ratio of the screen height to the 640 reference height.
            this.displayScale = (float)Screen.height / TextureSize.y;

            // Point filtering makes each grid cell sample a single flat value.
            this.systemInfoColorTexture = new Texture2D(InfoLength, InfoLength);
            this.systemInfoColorTexture.filterMode = FilterMode.Point;
            this.systemInfoColorTexture.Apply();

            this.infoMap = new Color[InfoSize];
            System.Random rand = new System.Random();
            for (int i = 0; i < this.infoMap.Length; i++)
            {
                // Red = (sin(r)·0.5 − 0.5 + DisplayRate) / DisplayRate; with DisplayRate 0.5, sin
                // = 1 gives 1, sin = 0 gives 0 and sin = −1 gives −1. Green is 0, blue and alpha
                // are 0.5.
                infoMap[i] = new Color((Mathf.Sin((float)rand.Next()) * 0.5f - 0.5f + DisplayRate) * 1f / DisplayRate, 0f, 0.5f, 0.5f);
            }

            this.aspect = (float)Screen.width / Screen.height;
            // Width follows the screen aspect, e.g. 1920×1080 → aspect ≈ 1.778 → 1137×640 after
            // int truncation.
            this.renderTexture = new RenderTexture((int)(TextureSize.y * this.aspect), (int)TextureSize.y, 0);
            this.renderTexture.filterMode = FilterMode.Bilinear;

            // Blurの設定.
            this.blurSpreadSize = 2f;
            this.quality = GaussianBlur.Quality.Low;
            // The spread and quality are set before Initialize, and the serialized blur material
            // is handed to the base class afterwards.
            this.Initialize();
            this.BlurMaterial = this.blurMaterial;
        }

        protected override void OnFinish()
        {
            GameObject.Destroy(this.renderTexture);
            // Destroys the instantiated copy made in LoadSystemBackground, not the loaded asset.
            GameObject.Destroy(this.systemMaterial);
            this.renderTexture = null;
            this.systemMaterial = null;
        }

        /// <summary>
        /// 拡縮率修正.
        /// </summary>
        private void Resize()
        {
            var scaler = GetComponentInParent<CanvasScaler>();
            // Scaling is adjusted only for a ScaleWithScreenSize canvas in MatchWidthOrHeight
            // mode, and only when the match value is exactly 0 or 1.
            if (scaler == null || scaler.uiScaleMode != CanvasScaler.ScaleMode.ScaleWithScreenSize || scaler.screenMatchMode != CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
            {
                return;                
            }

            var cs = scaler.transform as RectTransform;
            if (scaler.matchWidthOrHeight == 0f)
            {
                // In blur mode image.texture is the half-size destTexture, so this exact-size test
                // does not match there.
                if (this.image.texture.width == TextureSize.x && this.image.texture.height == TextureSize.y)
                {
                    // An exact 1136×640 texture fits the canvas height, e.g. canvas height 720 →
                    // scale 1.125.
                    this.transform.localScale = Vector3.one * ((cs.rect.height) / TextureSize.y);
                }
                else
                {
                    // Any other size fits the canvas width, e.g. canvas width 1136 → scale 1.
                    this.transform.localScale = Vector3.one * cs.rect.width / TextureSize.x;
                }
            }
            else if (scaler.matchWidthOrHeight == 1f)
            {
                if (this.image.texture.width == TextureSize.x && this.image.texture.height == TextureSize.y)
                {
                    // With height matching, an exact 1136×640 texture keeps its current scale.
                    return;
                }

                this.transform.localScale = Vector3.one * cs.rect.width / TextureSize.x;
            }
            else
            {
                PeLogger.Error("Canvas scalerのMatchWidthOrHeightが1もしくは0ではありません。 {0}", scaler.matchWidthOrHeight);
            }
        }

        /// <summary>
        /// システム背景のパラメータをマテリアルに設定
        /// </summary>
        /// <param name="theme">システム背景テーマ</param>
        private void SetSystemBackgroundParams(BackgroundTheme theme)
        {
            // Reciprocals are passed so the shader can multiply instead of divide: 1/32 = 0.03125.
            this.systemMaterial.SetFloat("_ReverseInfoLength",      1f / InfoLength);
            this.systemMaterial.SetFloat("_ReverseTileSize",        1f / BlockSize);
            this.systemMaterial.SetFloat("_AuraRate",               0.7f);
            this.systemMaterial.SetFloat("_ReverseAuraSize",        0.025f);
            this.systemMaterial.SetFloat("_SubColorRate",           SubColorRate);
            this.systemMaterial.SetColor("_StripeMainColor",        this.RGBAToColor(theme.StripeMainColor));
            this.systemMaterial.SetColor("_StripeSubColor",         this.RGBAToColor(theme.StripeSubColor));
            this.systemMaterial.SetColor("_BlockMainColor",         this.RGBAToColor(theme.BlockMainColor));
            this.systemMaterial.SetColor("_BlockSubColor",          this.RGBAToColor(theme.BlockSubColor));
            // The same value used for the render texture width, but as a float, before truncation.
            this.systemMaterial.SetFloat("_ScaledScreenWidth",      BackgroundController.TextureSize.y * this.aspect);
            this.systemMaterial.SetFloat("_ScaledScreenHeight",     BackgroundController.TextureSize.y);
            this.systemMaterial.SetFloat("_Angle",                  this.angle);
        }
        
        /// <summary>
        /// RGBAからColor型に変換
        /// </summary>
        /// <param name="rgba">変換元rgba</param>
        /// <returns>変換後Color</returns>
        private Color RGBAToColor(RGBA rgba)
        {
            // Copies the components as they are, without any range conversion.
            return new Color(rgba.R, rgba.G, rgba.B, rgba.A);
        }
        
        /// <summary>
        /// システム背景の読み込み
        /// </summary>
        /// <param name="backgroundTheme">システム背景テーマ</param>
        private IAsyncOperation LoadSystemBackground(BackgroundTheme backgroundTheme, Action callback = null)
        {
            return Loader.AssetLoader.LoadAsync<Material>(AssetPath.SystemBackgroundMaterialPath, (Material mat) =>
            {
                // The material is instantiated only once; later loads reuse the copy and only
                // refresh its parameters.
                if (systemMaterial == null)
                {
                    this.systemMaterial = Instantiate(mat);
                }

                this.SetSystemBackgroundParams(backgroundTheme);                
                callback.NullSafeInvoke();                
            });
        }
    }
}
