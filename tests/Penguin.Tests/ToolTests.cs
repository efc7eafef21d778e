using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using SelmeVel;
using Server;
using UnityEngine;
using Xunit;

namespace Penguin.Tests
{
    /// <summary>
    /// The developer tools and sandboxes, each started on its own as the Player starts it (--scene NAME) against the
    /// stand-in server started in this process, and driven by taps.
    /// </summary>
    [Collection("Engine")]
    public class ToolTests : EngineTest
    {
        public ToolTests()
            : base("penguin-tool-test")
        {
        }

        [Fact]
        public void TheSoundTestPlaysACueAndItsLoopRunsTheAisacSlider()
        {
            Assert.True(this.device.Start("SoundTestPlayer"));
            RunUntil(() => GameObject.Find("/EntryPoint/SoundPlayer") != null);
            this.device.Execute("type /EntryPoint/SoundPlayer/SoundCueInputField music_0001");
            this.device.Tap("/EntryPoint/SoundPlayer/SoundPlayButton");
            Assert.True(Sound.Instance.IsPlaying(SoundCueInfo.SelmeVelCreate("music_0001")));
            Assert.Equal("music_0001", TextAt("/EntryPoint/SoundPlayer/AisacTargetCueTextFrame/AisacTargetCueText"));

            // the loop option runs the AISAC slider, which writes its value into the value field
            this.device.Tap("/EntryPoint/SoundPlayer/LoopAisacOption");
            var value = GameObject.Find("/EntryPoint/SoundPlayer/AisacControllValueInputField").GetComponent<UnityEngine.UI.InputField>();
            var before = value.text;
            this.device.Execute("frames 3");
            Assert.NotEqual(before, value.text);
        }

        [Fact]
        public void SoundManPlaysThePickedSongWithItsTimeSeekAndLoop()
        {
            Assert.True(this.device.Start("SoundManPrepare"));
            RunUntil(() => UnityEngine.Object.FindObjectOfType<Penguin.LiveTool.SoundManPrepare.SoundManLiveMusicSelectCell>() != null);
            this.device.Tap("/EntryPoint/SoundManPrepare/SoundManUIButton");
            this.device.Tap("/EntryPoint/SoundManPrepare/HardToggle");
            this.device.Tap("/EntryPoint/SoundManPrepare/CellContainer/cellPrefab(Clone)[2]");
            Assert.Equal(2, SoundManDM.SelectedLiveId);
            Assert.Equal(Penguin.DM.Dbapi.LiveDifficulty.Hard, SoundManDM.SelectedLiveDifficulty);
            this.device.Tap("/EntryPoint/SoundManPrepare/LiveStartButton");
            Penguin.LiveTool.SoundMan.SoundManPlayer player = null;
            RunUntil(() => (player = UnityEngine.Object.FindObjectOfType<Penguin.LiveTool.SoundMan.SoundManPlayer>()) != null && player.enabled);
            // the time display runs with the music, and the missed notes' time lags show on their tracks
            RunUntil(() => TextAt("/uiPrefab(Clone)/CurrentTimeText") == "4s");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.name == "TimeLagText" && t.text.StartsWith("-"));

            // the seek bar's release seeks
            this.device.Tap("/uiPrefab(Clone)/SeekSlider(Clone)");
            Assert.True(SoundManDM.DidUseSeek);

            // the loop button opens the A/B loop dialog, whose toggle loops the music
            this.device.Tap("/uiPrefab(Clone)/Canvas/SoundManShowLoopDialogButton(Clone)");
            this.device.Tap("/uiPrefab(Clone)/Canvas/SoundManLoopDialog(Clone)/UseLooping");
            Assert.True(player.IsLooping);
        }

        [Fact]
        public void TheStoryViewerListsTheMainEpisodesAndPlaysOneToItsEnd()
        {
            StartTheStoryViewer();
            this.device.Tap(List + "/main");
            this.device.Tap(List + "/1章");
            Assert.Equal("1章: Part.1: 1話 story/main/1_1_1", FirstListed());
            this.device.Tap(List + "/[1]");

            // the scenario plays on the story engine, taps go on to its end, and the story comes back to the viewer
            RunUntil(() => StoryText() == "Hello.");
            var frame = 0;
            RunUntil(() =>
            {
                var screen = GameObject.Find("/EntryPoint/StorySubScene/AdvMainEngine/AdvUIManager");
                if (screen != null && frame++ % 60 == 0)
                {
                    this.device.Tap("/EntryPoint/StorySubScene/AdvMainEngine/AdvUIManager");
                }
                return Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName == "StoryViewer"
                    && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition;
            });
        }

        [Fact]
        public void TheStoryViewerListsTheServersEventsAndPlaysAnEpisode()
        {
            StartTheStoryViewer();
            this.device.Tap(List + "/event");
            RunUntil(() => FirstListed() == "Star Marathon");
            this.device.Tap(List + "/Star Marathon");
            Assert.Equal("Star Marathon No:1 File:story/event/1_1", FirstListed());
            this.device.Tap(List + "/[1]");
            RunUntil(() => StoryText() == "The marathon starts today.");
        }

        // the developers' sandboxes, scenes without Intro
        [Fact]
        public void TheLoginSandboxsButtonLogsANewUserInAndShowsTheirId()
        {
            Assert.True(this.device.Start("Sandbox"));
            Assert.Equal("-1", TextAt("/EntryPoint/UserIdTextFrame/UserIdText"));
            this.device.Tap("/EntryPoint/LoginBtton");
            RunUntil(() => Auth.IsLoggedIn);
            Assert.Equal(this.server.Api.User.UserId.ToString(), TextAt("/EntryPoint/UserIdTextFrame/UserIdText"));
        }

        [Fact]
        public void TheMusicListSandboxListsItsSongsThroughTheListViewsCellProvider()
        {
            Assert.True(this.device.Start("SandboxMusicList"));
            this.device.Execute("frames 3");
            // the list views lay out their cells (the three songs at least), each showing its song name
            var cells = UnityEngine.Object.FindObjectsOfType<Penguin.Sandbox.MusicList.Cell>();
            Assert.True(cells.Length >= 3);
            Assert.All(cells, c => Assert.Equal("楽曲名カタカナ", c.GetComponentInChildren<UnityEngine.UI.Text>().text));
        }

        [Fact]
        public void TheShopSandboxPutsTheFetchedProductsOnItsPurchaseButtons()
        {
            // a device whose title's download took the asset database
            var loggedIn = false;
            Auth.Login(() => loggedIn = true);
            RunUntil(() => loggedIn);
            SelmeVel.MasterData.UpdateAssetDb(true)?.Invoke();
            Assert.True(this.device.Start("SandboxShop"));
            RunUntil(() => TextAt("/EntryPoint/SnsCoinFrame/SnsCoin") == "所持仮想通貨: 0");
            this.device.Tap("/EntryPoint/ProductListButton");
            RunUntil(() => this.lines.Exists(l => l.Contains("\"product_list\"")));
            this.device.Execute("frames 2");
            Assert.Equal("60 Prism", TextAt("/EntryPoint/PurchaseButton0"));
            Assert.Equal("300 Prism", TextAt("/EntryPoint/PurchaseButton1"));
        }

        [Fact]
        public void TheLoaderSandboxPoolsItsLoadedCellPrefabAndSpawnsCellsFromThePool()
        {
            Assert.True(this.device.Start("SandboxLoader"));
            RunUntil(() => this.lines.Contains("--All assets loaded--"));
            this.device.Tap("/LoaderTest/AddPoolButton");
            this.device.Tap("/LoaderTest/AddCellButton");
            this.device.Tap("/LoaderTest/AddCellButton");
            var second = Assert.Single(UnityEngine.Object.FindObjectsOfType<Penguin.Sandbox.Loader.LoaderTestCell>(), c => c.Index == 2);
            Assert.Equal("Cell: 2", second.GetComponentInChildren<UnityEngine.UI.Text>().text);
            // the removed cell goes back to the pool, hidden
            this.device.Tap("/LoaderTest/DelCellButton");
            Assert.Contains("Removed cell: 1", this.lines);
            Assert.Equal(2, Assert.Single(UnityEngine.Object.FindObjectsOfType<Penguin.Sandbox.Loader.LoaderTestCell>()).Index);
        }

        [Fact]
        public void TheDialogSandboxsButtonsOpenItsDialogsOneAfterAnotherAndCloseThemAll()
        {
            Assert.True(this.device.Start("SandboxDialogTest"));
            // three suspended dialogs: the next opens as the shown one closes
            this.device.Tap("/EntryPoint/MultipleNormalButton");
            RunUntil(() => DialogText() == "test : 0");
            this.device.Tap(Dialogs + "/Dialog/TestDialog(Clone)/CloseButton");
            RunUntil(() => DialogText() == "test : 1");
            this.device.Tap("/EntryPoint/SystemButton");
            RunUntil(() => GameObject.Find(Dialogs + "/SystemDialog/TestDialogSmall(Clone)") != null);
            this.device.Tap("/EntryPoint/CloseAllButton");
            this.device.Execute("frames 1");
            Assert.False(Penguin.View.Common.Dialog.Base.ExistAnyDialog());
            Assert.Null(GameObject.Find(Dialogs + "/SystemDialog/TestDialogSmall(Clone)"));
        }

        [Fact]
        public void TheSoundWorkspaceMarksBeatsOfItsPlayingCueWithTheReturnKeyAndCompressesTheChecked()
        {
            const string Cells = "/SoundWorkspace/BeatSyncEditor/Content/cellPrefab(Clone)";
            Assert.True(this.device.Start("SandboxSoundWorkspace"));
            // each Return marks a beat at the music's time, a cell each
            for (var i = 0; i < 3; i++)
            {
                this.device.Execute("frames 30");
                this.device.Execute("key Return");
            }
            this.device.Execute("frames 1");
            var cells = UnityEngine.Object.FindObjectsOfType<Penguin.Sandbox.SoundWorkspace.BeatSyncEditorCell>().OrderBy(c => c.BeatOrder).ToArray();
            Assert.Equal(3, cells.Length);
            Assert.True(cells[1].TimeMsec > cells[0].TimeMsec && cells[0].TimeMsec > 0);

            // the first two, checked, compress into one of two beats (the last, still measured, stays unchecked)
            this.device.Tap(Cells + "[1]/CompressToggle");
            this.device.Tap(Cells + "[2]/CompressToggle");
            this.device.Tap("/SoundWorkspace/BeatSyncEditor/CompressButton");
            this.device.Execute("frames 1");
            Assert.Equal(new[] { 2, 1 }, UnityEngine.Object.FindObjectsOfType<Penguin.Sandbox.SoundWorkspace.BeatSyncEditorCell>().OrderBy(c => c.BeatOrder).Select(c => c.BeatCount));
        }

        [Fact]
        public void TheMotionEventEditorShowsTheFavouriteIdolsModelAndThePickedIdolsSuit()
        {
            // a user whose favourite idol is idol 1 (the debug menu opened after the title's login)
            var loggedIn = false;
            Auth.Login(() => loggedIn = true);
            RunUntil(() => loggedIn);
            this.server.Api.Handle("/tutorial/setInitialFavoriteIdol", new Dictionary<string, object> { { "idol_id", 1L } });
            Assert.True(this.device.Start("MotionEventEditor"));
            RunUntil(() => ModelShown("idol1_suit1"));

            // the second idol of the dropdown (idol 2) and the button: the scene again, with her suit's model
            this.device.Execute("type /EntryPoint/IdolSelect 1");
            this.device.Tap("/EntryPoint/Button");
            RunUntil(() => ModelShown("idol2_suit1"));
            // her motions loaded (no load left for the next test)
            RunUntilIdle();
        }

        [Fact]
        public void TheTrimmingSandboxPlacesTheCardsIdolAsItsTrimFileSays()
        {
            // the designer's card (Otoya's N, step 1): masterdata/dev/m_card_image.tsv's row and masterdata/real/'s trim
            Assert.True(this.device.Start("SandboxTrimChan"));
            this.device.Execute("frames 3");
            var idol = GameObject.Find("/TrimChan/IdolTransform").transform;
            Assert.Equal(new Vector3(1.2f, 1.2f, 1f), idol.localScale);
            RunUntil(() => GameObject.Find("/TrimChan/IdolImage").GetComponent<UnityEngine.UI.RawImage>().texture != null);
        }

        private const string List = "/EntryPoint/StoryViewerSubScene/ScriptFileButtonParent";

        private void StartTheStoryViewer()
        {
            Assert.True(this.device.Start("StoryViewer"));
            RunUntil(() => Jigbox.SceneTransition.StackableSceneManager.Instance.CurrentSceneName == "StoryViewer"
                && UnityEngine.Object.FindObjectOfType<Penguin.StoryTool.View.StoryViewer.StoryViewerSubScene>() != null
                && !Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition);
        }

        private static string FirstListed()
        {
            return GameObject.Find(List).GetComponentInChildren<UnityEngine.UI.Text>().text;
        }

        // the story window's shown line
        private static string StoryText()
        {
            var window = UnityEngine.Object.FindObjectOfType<Jigbox.NovelKit.AdvWindowTextController>();
            return window == null ? null : window.transform.Find("MainText").GetComponent<Jigbox.Components.TextView>().Text;
        }

        private const string Dialogs = "/Penguin.View.Common.Canvas.ForefrontCanvas/ForefrontCanvas";

        // the shown dialog's text, once its open animation has ended (a close before that is not played)
        private static string DialogText()
        {
            var dialog = GameObject.Find(Dialogs + "/Dialog/TestDialog(Clone)");
            return dialog == null || dialog.transform.localScale != Vector3.one ? null
                : dialog.transform.Find("Inputfield").GetComponent<UnityEngine.UI.InputField>().text;
        }

        // the suit's model, made and put on the tool's Live2D root
        private static bool ModelShown(string suit)
        {
            return Array.Exists(UnityEngine.Object.FindObjectsOfType<Penguin.View.Live2D.IdolModel>(),
                m => m.name == suit && m.Initialized && m.transform.parent != null && m.transform.parent.name == "Live2dRoot");
        }

        private static string TextAt(string path)
        {
            return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
