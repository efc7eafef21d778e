/*
 * Entry point for the settings scene. It plays the home BGM as scene music, binds itself to the
 * settings view on awake, and sends back button clicks to the base class's OnEscapeEvent.
 */
using Penguin.DM;

namespace Penguin.View.Settings
{

    // 設定画面のエントリーポイント.
    public class EntryPoint : EntryPointBase
    {

        // 設定画面のビュー.
        [UnityEngine.SerializeField]
        private Settings settingsView = null;

        // 戻るボタン.
        [UnityEngine.SerializeField]
        private Common.Button.BackButton backButton;

        // シーンBGMを取得.
        protected override SoundCueInfo SceneBgm
        {
            get
            {
                return SoundDM.GetCueInfo(HomeDM.GetHomeBgm());
            }
        }

        protected override void OnAwake()
        {
            // エントリポイントの処理を追加.
            this.settingsView.BindEntryPoint(this);

            // A click on the back button runs the same escape handler as the base entry point.
            this.backButton.SetClickEvent(this.OnEscapeEvent);
        }

        protected override void OnLeaveScene(string sceneName)
        {
            base.OnLeaveScene(sceneName);
        }

    }

}
