/*
 * Builds what is needed to draw a screen background: either an image asset path, or four stripe
 * and block colors for a system background. SetSystemBackground fills the four colors from
 * SystemBackgroundMaster by id. The constructors choose between the two kinds from an idol's
 * selected background row, a force flag, an explicit path, or the favorite idol in UserDM.
 * IsSystemBackground tells the kinds apart only by whether ImageBackgroundPath is null or empty.
 */
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
    /// <summary>
    /// 背景テーマ
    /// </summary>
    public class BackgroundTheme {
        /// <summary>
        /// Resolves the favorite idol's id, so the result follows that idol's own background
        /// setting.
        /// </summary>
        public BackgroundTheme() : this(UserDM.FavoriteIdol.IdolId) {
        }

        /// <summary>
        /// コンストラクタ(アイドルと背景を指定して初期化)
        /// </summary>
        /// <param name="idolId">アイドルID</param>
        /// <param name="isForceSystembackground">背景設定を無視してシステム背景で作成するかどうか</param>
        public BackgroundTheme(int idolId, bool isForceSystembackground = false) : this(new Idol(idolId), isForceSystembackground) {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="defaultColor">デフォルトの色を上書きする(UI上書き前のカラー)</param>
        public BackgroundTheme(bool defaultColor) {
            if (defaultColor) {
                // Takes the system colors stored under id 0 rather than those of any particular
                // idol.
                this.SetSystemBackground(0);
            } else {
                // Builds a full favorite-idol theme and copies its state. When that theme is an
                // image background, its colors were never set, so the unset values are what get
                // copied.
                var theme = new BackgroundTheme();
                this.StripeMainColor = theme.StripeMainColor;
                this.StripeSubColor = theme.StripeSubColor;
                this.BlockMainColor = theme.BlockMainColor;
                this.BlockSubColor = theme.BlockSubColor;
                this.ImageBackgroundPath = theme.ImageBackgroundPath;
            }
        }

        /// <summary>
        /// 背景を指定して初期化
        /// 背景アイドルは背景設定されているものを使用する
        /// </summary>
        /// <param name="idol">アイドル</param>
        /// <param name="isForceSystembackground">背景設定を無視してシステム背景で作成するかどうか</param>
        public BackgroundTheme(Idol idol, bool isForceSystembackground = false) {
            // 背景設定された背景較差で処理するのかどうかを区別する
            if (isForceSystembackground == false) {
                BackgroundImageMaster.Row backgroundImageMaster = BackgroundImageMaster.Get(idol.SelectedBackgroundImageId);
                // Any type other than Image falls back to this idol's system colors. The path then
                // stays unset, so IsSystemBackground reports true.
                if (backgroundImageMaster.Type != BackgroundImageType.Image) {
                    //画像背景として処理するか、そうでないならシステム背景で処理されるように対応する。
                    this.SetSystemBackground(idol.IdolId);
                } else {
                    // Only the path is set here. The four colors stay unset, so callers should
                    // read them only when IsSystemBackground is false.
                    this.ImageBackgroundPath = backgroundImageMaster.BackgroundAssetPath;
                }
            } else {
                this.SetSystemBackground(idol.IdolId);
            }
        }

        /// <summary>
        /// With a null or empty path, the theme reports itself as a system background even though
        /// no colors were ever set.
        /// </summary>
        public BackgroundTheme(string backgroundAssetPath) {
            this.ImageBackgroundPath = backgroundAssetPath;
        }

        /// <summary>
        /// ストライプ背景上RGB
        /// </summary>
        public RGBA StripeMainColor {
            get;
            private set;
        }

        /// <summary>
        /// ストライプ背景下RGB
        /// </summary>
        public RGBA StripeSubColor {
            get;
            private set;
        }

        /// <summary>
        /// ブロックRGB
        /// </summary>
        public RGBA BlockMainColor {
            get;
            private set;
        }

        /// <summary>
        /// ブロックRGB
        /// </summary>
        public RGBA BlockSubColor {
            get;
            private set;
        }

        public string ImageBackgroundPath {
            get;
            private set;
        }

        /// <summary>
        /// システム背景かどうか
        /// </summary>
        public bool IsSystemBackground {
            get {
                return string.IsNullOrEmpty(this.ImageBackgroundPath);
            }
        }

        /// <summary>
        /// システム背景のテーマカラーを生成
        /// </summary>
        /// <param name="idolId"></param>
        private void SetSystemBackground(int idolId) {
            // Each color is wrapped in a new RGBA built from the master row's matching field.
            var theme = SystemBackgroundMaster.Get(idolId);
            this.StripeMainColor = new RGBA(theme.StripeMainColor);
            this.StripeSubColor = new RGBA(theme.StripeSubColor);
            this.BlockMainColor = new RGBA(theme.BlockMainColor);
            this.BlockSubColor = new RGBA(theme.BlockSubColor);
        }
    }
}
