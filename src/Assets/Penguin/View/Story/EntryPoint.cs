/*
 * Story playback scene entry: asset download goes to the story sub-scene, and escape closes open
 * dialogs before reaching the scenario's back button.
 */
namespace Penguin.View.Story
{
    public class EntryPoint : EntryPointBase
    {
        [UnityEngine.SerializeField] private StorySubScene storySubScene;

        public static readonly string StoryKey = "StoryKey";

        protected override Penguin.Loader.PackageManager.DownloadPackageOperation DownloadAssets()
        {
            return storySubScene.SetupStoryResources();
        }

        protected override void OnEscapeEvent()
        {
            // Any open dialog takes escape first, so the scenario UI underneath does not react.
            if (Penguin.View.Common.Dialog.Base.ExistAnyDialog())
            {
                base.OnEscapeEvent();
                return;
            }

            storySubScene.OnBackButton();
        }
    }
}
