using Penguin.View.Common;
using Penguin.Extends;
using Penguin.View.Common.Button;
using UnityEngine;

namespace Penguin.View.Idol
{
    /// <summary>
    /// アイドルシーンで共通使われるUIの表示・非表示制御を管理するコンポーネント
    /// </summary>
    public class SceneParts : ViewBase
    {
        [SerializeField]
        private BackButton backButton = null;

        [SerializeField]
        private SceneTitle sceneTitle = null;

        [SerializeField]
        private GameObject stillViewerOutObject = null;

        [SerializeField]
        private GameObject live2dLoader = null;

        public SceneParts()
        {
        }

        /// <summary>
        /// モードによる外部ロード時のUI表示の切り替えのため用意されたプロパティー。
        /// </summary>
        /// <value><c>true</c> if still viewer mode; otherwise, <c>false</c>.</value>
        public bool StillViewerMode
        {
            get
            {
                return !this.stillViewerOutObject.activeSelf;
            }
            set
            {
                this.stillViewerOutObject.SetActive(!value);
            }
        }

        /// <summary>
        /// モードによる外部ロード時のUI表示の切り替えのため用意されたプロパティー。
        /// </summary>
        /// <value><c>true</c> if full screen mode; otherwise, <c>false</c>.</value>
        public bool FullScreenMode
        {
            get
            {
                return !this.gameObject.activeSelf;
            }
            set
            {
                this.gameObject.SetActive(!value);
            }
        }

        /// <summary>
        /// アイドルシーン内で使われるUIに、EntryPointを設定
        /// </summary>
        /// <param name="entryPoint">Entry point.</param>
        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.backButton.SetClickEvent(entryPoint.Back);
        }

        /// <summary>
        /// シーンのタイトルと説明文を設定
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="detail">Detail.</param>
        public void SetSceneTitle(string title, string detail)
        {
            this.sceneTitle.SetTitle(title, detail);
        }

        /// <summary>
        /// ローダーの表示非表示の切り替え
        /// NowLoadingSceneに被せます
        /// 制御は親からしかしない。自身からは呼ばない
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetLoaderActive(bool isActive)
        {
            this.live2dLoader.SetActive(isActive);
        }
    }
}
