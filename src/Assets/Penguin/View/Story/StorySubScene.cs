/*
 * Plays a story scenario in the novel engine and navigates away when it ends. Callers run
 * OpenDownloadCapacityDialog to check storage, then Open to load the Story scene with an
 * IStoryParam and, optionally, a sub-scene to return to. The Story EntryPoint calls
 * SetupStoryResources, which reads that scene parameter, stores scenarioPath and downloads the
 * scenario package if needed. LoadAssets reads scenarioPath, so it must run after
 * SetupStoryResources; it wires the engine and starts the scenario. When the engine reports the
 * end, FinishScenario resets sound and either returns directly in tool mode or reports completion
 * and navigates in OnSuccess.
 */
using Penguin.DM;
using Penguin.View.Common.Dialog;
using System;
using Jackpot;

namespace Penguin.View.Story
{
    public class StorySubScene : SubSceneBase
    {
        [UnityEngine.SerializeField] private Jigbox.NovelKit.AdvMainEngine advMainEngine;

        public static readonly string UnlockContentDataKey = "StoryUnlockContentBase";
        /// <summary>
        /// Keys under which the three-argument Open stores the return sub-scene and its data;
        /// OnSuccess reads both back from the scene parameter.
        /// </summary>
        public static readonly string FinishScenarioBackToSubSceneKey = "StoryFinishScenarioBackToSubScene";
        public static readonly string FinishScenarioBackToSubSceneDataKey = "StoryFinishScenaioBackToSubSceneData";

        /// <summary>
        /// Scenario paths become package names by replacing this prefix with DownloadPrefix, e.g.
        /// "Default/ScenarioScripts/Scripts/a" becomes "story:a".
        /// </summary>
        private static readonly string ReplaceDownloadPrefixKey = "Default/ScenarioScripts/Scripts/";
        private static readonly string DownloadPrefix = "story:";
        /// <summary>
        /// Matched as substrings of the scenario path to choose the auto-play text interval.
        /// </summary>
        private static readonly string SideStoryFolderName = "scenario_side";
        private static readonly string EventStoryFolderName = "scenario_event";

        private Penguin.DM.IStoryParam storyParam;
        private string scenarioPath;

        /// <summary>
        /// When set, the Story scene parameter is a bare scenario path string instead of an
        /// IMemory, and finishing only goes back a scene without reporting completion.
        /// </summary>
        public static bool IsStoryTool { get; set; }

        /// <summary>
        /// Checks whether the scenario package fits in storage. If the download size is larger than
        /// the free capacity, a message opens whose button returns to the title,
        /// capacityDialogOpened is invoked (it may be null), and callback is never called;
        /// otherwise callback runs.
        /// </summary>
        public static void OpenDownloadCapacityDialog(IStoryParam storyParam, System.Action callback, Action capacityDialogOpened = null)
        {
            var oldPath = storyParam.ScenarioPath;
            var newPath = oldPath.Replace(ReplaceDownloadPrefixKey, DownloadPrefix);

            Penguin.Loader.PackageManager.CheckDownloadableCapacity(newPath, (dlInfo) =>
            {
                if (dlInfo.DownloadCapacity > dlInfo.StorageCapacity)
                {
                    MessageDialog.Open(
                        LocaleDM.GetText("story", "ui_View_Story_StorySubScene_1"),
                        LocaleDM.GetText("story", "ui_View_Story_StorySubScene_2"),
                        CommonDialog.DialogAttribute.YesButton,
                        (type, memory) =>
                        {
                            Transition.BackToTitle(false);
                        });
                    capacityDialogOpened.NullSafeInvoke();
                    return;
                }

                callback.Invoke();
            });
        }

        /// <summary>
        /// Stores only the story, so no return target is set under FinishScenarioBackToSubSceneKey.
        /// </summary>
        public static void Open(IStoryParam storyParam)
        {
            var param = new Memory();
            param.Set(EntryPoint.StoryKey, storyParam);
            Transition.LoadScene(SceneInfo.Story, param);
        }

        /// <summary>
        /// Also stores a return sub-scene and its data, so that after completion OnSuccess loads
        /// that sub-scene instead of going back a scene.
        /// </summary>
        public static void Open(IStoryParam storyParam, SubSceneInfo backTo, IMemory backToData)
        {
            var param = new Memory();
            param.Set(EntryPoint.StoryKey, storyParam);
            param.Set(FinishScenarioBackToSubSceneKey, backTo);
            param.Set(FinishScenarioBackToSubSceneDataKey, backToData);
            Transition.LoadScene(SceneInfo.Story, param);
        }

        /// <summary>
        /// Returns null when the package is already downloaded, meaning there is nothing to wait
        /// for; otherwise starts the download with an empty completion callback and a retry dialog
        /// on connection errors. In tool mode a null scene parameter gives an empty path.
        /// </summary>
        public Penguin.Loader.PackageManager.DownloadPackageOperation SetupStoryResources()
        {
            if (IsStoryTool)
            {
                object param = Transition.GetSceneParam(SceneInfo.Story);
                scenarioPath = (param != null) ? (string)param : string.Empty;
            }
            else
            {
                var sceneParam = Transition.GetSceneParam(SceneInfo.Story) as IMemory;
                this.storyParam = sceneParam.Get<IStoryParam>(EntryPoint.StoryKey);
                this.scenarioPath = storyParam.ScenarioPath;

                // Repeat-voice playback is decided per story by StoryDM.
                SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.EnableRepeatVoice = StoryDM.IsEnableRepeatVoice(this.storyParam);
            }

            var oldPath = this.scenarioPath;
            var newPath = oldPath.Replace(ReplaceDownloadPrefixKey, DownloadPrefix);

            if (Loader.PackageManager.IsPackageDownloaded(newPath))
                return null;

            return Penguin.Loader.PackageManager.DownloadPackage(newPath, () => { },
                (retry) => { Common.Dialog.SystemMessageDialog.ConnectionErrorRetry(retry); });
        }

        /// <summary>
        /// The custom command parser is installed before any scenario is parsed. The returned
        /// operation belongs to the resource loader; the engine receives the loader and starts the
        /// scenario only in the completion callback, once the scenario resources are loaded.
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            Jigbox.NovelKit.AdvCommandParser.CustomParser = new AdvPenguinCommandParser();

            this.advMainEngine.SetSoundManager(SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance);
            this.advMainEngine.SetEndHandler(this.FinishScenario);

            // Lets scenario commands drive the sound manager; FinishScenario turns this off again.
            SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.IsCommandControllable = true;

            var loader = new AdvPenguinResourceLoader((AdvScenarioStatusManager)this.advMainEngine.StatusManager);

            return loader.LoadScenario(this.scenarioPath,
                () =>
                {
                    this.advMainEngine.SetCustomLoader(loader);
                    this.advMainEngine.StartScenario(this.advMainEngine.LoadScenario(this.scenarioPath));
                    // Side stories are checked first, so a path containing both folder names gets
                    // the side interval; any other path uses the main-story interval.
                    if (this.scenarioPath.Contains(SideStoryFolderName))
                    {
                        ((AdvScenarioStatusManager)this.advMainEngine.StatusManager).SetAutoPlayWait(DM.Dbapi.Constant.StorySideTextInterval);
                    }
                    else if (this.scenarioPath.Contains(EventStoryFolderName))
                    {
                        ((AdvScenarioStatusManager)this.advMainEngine.StatusManager).SetAutoPlayWait(DM.Dbapi.Constant.StoryEventTextInterval);
                    }
                    else
                    {
                        ((AdvScenarioStatusManager)this.advMainEngine.StatusManager).SetAutoPlayWait(DM.Dbapi.Constant.StoryMainTextInterval);
                    }
                });
        }

        /// <summary>
        /// Stops the music category when the sub-scene is set up, before the scenario plays its own
        /// sound.
        /// </summary>
        public override void Setup(object param)
        {
            Sound.Instance.Stop(DM.Dbapi.SoundCategory.Music, false);
        }
        
        public void OnBackButton()
        {
            var uiManager = this.advMainEngine.UIManager as AdvUIManager;
            uiManager.OnBackButton();
        }

        /// <summary>
        /// End handler registered in LoadAssets. It turns off screen effects, stops music, voice
        /// and sound effects and resets sound parameters and volume so nothing from the scenario
        /// carries into the next scene, then leaves the scene.
        /// </summary>
        private void FinishScenario()
        {
            this.advMainEngine.ScreenEffectionManager.Enable = false;

            Sound.Instance.Stop(DM.Dbapi.SoundCategory.Music, false);
            Sound.Instance.Stop(DM.Dbapi.SoundCategory.Vox, true);
            Sound.Instance.Stop(DM.Dbapi.SoundCategory.Se, true);
            Sound.Instance.ResetAllParameters();
            Sound.Instance.ResetVolume();
            AdvCommandSound.FinishedScenario();

            SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.ResetCategoryAisac();
            SingletonMonoBehaviour<AdvPenguinSoundManager>.Instance.IsCommandControllable = false;

            if (IsStoryTool)
            {
                Transition.BackScene();
            }
            else
            {
                // StoryDM is given OnSuccess as the continuation for the completed story.
                StoryDM.FinishScenario(this.storyParam, this.OnSuccess);
            }
        }

        /// <summary>
        /// While the tutorial is unfinished, completion only advances the tutorial. Otherwise info
        /// triggers for this sub-scene are pushed first, and navigation happens in their callback:
        /// to the stored return sub-scene, replacing the stack, when one was set, else back one
        /// scene.
        /// </summary>
        private void OnSuccess()
        {
            if (!Penguin.View.Tutorial.TutorialManager.Finished)
            {
                Penguin.View.Tutorial.TutorialManager.StepNextTutorialAction();
            }
            else
            {
                InfoTriggerDM.PushInfoTrigger(SubSceneInfo.StorySubScene.SceneName,
                    SubSceneInfo.StorySubScene.SubSceneName,
                    () =>
                    {
                        var param = Transition.GetSceneParam(SceneInfo.Story) as IMemory;
                        var back = param.Get<SubSceneInfo>(FinishScenarioBackToSubSceneKey);
                        var backData = param.Get<Memory>(FinishScenarioBackToSubSceneDataKey);

                        if (back != null)
                        {
                            Transition.LoadSceneRemoveStack(back, backData);
                        }
                        else
                        {
                            Transition.BackScene();
                        }
                    });
            }
        }
    }
}
