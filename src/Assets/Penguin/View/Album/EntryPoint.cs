/*
 * Scene entry for the album: it wires the back button, hands itself to the AlbumTop view, sets the
 * two-part localized title and loads the background theme chosen by the album data. The scene
 * music reuses the home screen's BGM cue.
 */
using UnityEngine;
using Jigbox.Components;
using Penguin.DM;

namespace Penguin.View.Album
{
    public class EntryPoint : EntryPointBase
    {
        [SerializeField]
        private Common.Button.BackButton backButton;

        [SerializeField]
        private Common.SceneTitle title;

        [SerializeField]
        private AlbumTop albumView;

        protected override SoundCueInfo SceneBgm { get { return SoundDM.GetCueInfo(HomeDM.GetHomeBgm()); } }

        protected override void OnAwake()
        {
            backButton.SetClickEvent(OnEscapeEvent);

            albumView.BindEntryPoint(this);

            title.SetTitle(
                LocaleDM.GetText("album", "ui_View_Album_EntryPoint_1"),
                LocaleDM.GetText("album", "ui_View_Album_EntryPoint_2"));
        }

        protected override IAsyncOperation LoadAssets()
        {
            // bg
            var theme = AlbumDM.GetBackgroundImageAssetTheme();
            // The callback stores the loaded texture as BackgroundImage; the returned operation is
            // what the scene waits on for this load.
            return GetBGController().LoadBackground(theme, tex =>
            {
                BackgroundImage = tex;
            });
        }

        protected override void OnLeaveScene(string sceneName)
        {
            base.OnLeaveScene(sceneName);
        }
    }
}
