// The host's scene list: scene name -> root component type of the scene, found by name in the Penguin
// assembly (so the Player builds while a scene's files are still pending).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class SceneList
    {
        public static readonly Dictionary<string, string> RootTypes = new Dictionary<string, string>
        {
            { "Intro", "Penguin.View.Intro.Intro" },
            { "Title", "Penguin.View.Title.EntryPoint" },
            { "Home", "Penguin.View.Home.EntryPoint" },
            { "StorySelect", "Penguin.View.StorySelect.EntryPoint" },
            { "Story", "Penguin.View.Story.EntryPoint" },
            { "Card", "Penguin.View.Card.EntryPoint" },
            { "Idol", "Penguin.View.Idol.EntryPoint" },
            { "LivePrepare", "Penguin.View.LivePrepare.EntryPoint" },
            { "LiveEvent", "Penguin.View.LiveEvent.EntryPoint" },
            { "LivePerformance", "Penguin.View.LivePerformance.EntryPoint" },
            { "LiveResult", "Penguin.View.LiveResult.EntryPoint" },
            { "GachaTicket", "Penguin.View.Gacha.EntryPoint" },
            { "Album", "Penguin.View.Album.EntryPoint" },
            { "Settings", "Penguin.View.Settings.EntryPoint" },
            { "SoundTestPlayer", "Penguin.SoundTestPlayer.EntryPoint" },
            { "StoryViewer", "Penguin.StoryTool.View.StoryViewer.EntryPoint" },
            { "SoundManPrepare", "Penguin.LiveTool.SoundManPrepare.EntryPoint" },
            { "SoundMan", "Penguin.LiveTool.SoundMan.EntryPoint" },
            { "MotionEventEditor", "Penguin.MotionEventEditor.EntryPoint" },
            { "Sandbox", "EntryPoint" },
            { "SandboxDialogTest", "Penguin.Sandbox.DialogTest.EntryPoint" },
            { "SandboxIdolModel", "Penguin.Sandbox.IdolModel.EntryPoint" },
            { "SandboxShop", "Penguin.Sandbox.Shop.EntryPoint" },
            { "SandboxLoader", "Penguin.Sandbox.Loader.LoaderTest" },
            { "SandboxMusicList", "Penguin.Sandbox.MusicList.MusicList" },
            { "SandboxSoundWorkspace", "Penguin.Sandbox.SoundWorkspace.SoundWorkspace" },
            { "SandboxTrimChan", "Penguin.Sandbox.TrimChan.TrimChan" },
        };

        // The tools that the game's debug menu opened once the title had logged the user in: the device logs its user
        // in first (as the title does; a new device starts a user), which brings the master data to the server's version.
        public static readonly HashSet<string> AfterLogin = new HashSet<string>
        {
            "StoryViewer", "SoundManPrepare", "SoundMan", "MotionEventEditor",
        };

        // What the scenes' designers chose and the code cannot tell: the script a list's cell prefab (or a dialog's
        // prefab, by its name) holds, by the end of the prefab's path in its scene (or the kind of a component asked for,
        // by its object's path and type).
        public static readonly Dictionary<string, string> DesignerNames = new Dictionary<string, string>
        {
            { "MainStoryChapter/ListView/ItemPrefab", "MainStoryPartCell" },
            { "MainStoryEpisode/ListView/ItemPrefab", "MainStoryEpisodeCell" },
            { "SideStoryEpisode/ListView/ItemPrefab", "SideStoryEpisodeCell" },
            { "EventStoryEpisode/ListView/ItemPrefab", "EventStoryEpisodeCell" },
            // the Card scene's top (SubSceneInfo.CardTop is "Top", its script CardTop)
            { "CardTop", "Top" },
            // a prefab file named unlike its script (AssetPath.StillThumbnailPath)
            { "Prefabs/2DGUI/Idol/Still", "StillThumbnail" },
            // the medal exchange's confirm dialog item (AssetPath.MedalExchangeConfirmDialogItemPath) holds CardConsumeConfirmDialogItem
            { "MedalExchangeConfirmDialogItem", "CardConsumeConfirmDialogItem" },
            // the present box's list view: a FixedAreaListViewVertical (the kind of component a blank object is asked for)
            { "PresentBoxDialogItem(Clone)/ScrollList/ListViewVertical", "FixedAreaListViewVertical" },
            { "PresentBoxDialogItem(Clone)/ScrollList/ItemPrefab", "PresentItem" },
            // the shop's limited items (AssetPath.ShopLimitItemPath) are ShopItem cells
            { "Shop/ShopLimitItem", "ShopItem" },
            // the title's identity check (AssetPath.UserIdVaildPanel) is a UserValidationPanel
            { "Login/UserIdentityValidation", "UserValidationPanel" },
            // a history's lines are Penguin.View.UserItem cells
            { "HistoryDetailDialogItem(Clone)/ScrollList/ItemPrefab", "UserItem" },
            // the Settings scene's lists: items (BillingUserItem, the list's cell that tells paid coins from free and opens
            // their history), help, related sites
            { "UserItemListDialogItem(Clone)/ScrollList/ItemPrefab", "BillingUserItem" },
            { "HelpListDialogItem(Clone)/CellPrefab", "HelpItem" },
            { "RelatedSitesListDialogItem(Clone)/ListView/ItemPrefab", "RelatedSitesItem" },
            // the notice list's cells
            { "NoticeDialogItem(Clone)/ScrollRect/ItemPrefab", "NoticeDialogItemContent" },
            // the friend dialog's cells
            { "FriendDialogItem(Clone)/ScrollList/ItemPrefab", "FriendItem" },
        };

        // What the scenes' designers laid under a part that no field names, by the end of the part's path (or in a prefab,
        // by its asset path; under a scene's root, by its type): the Idol scene's IdolSelect holds one row a group (IdolGroup) of the group's idols'
        // thumbnails (as many as masterdata/ has), as StorySelect's SideStoryIdol does; its Live2D image fades by a transition
        // of its own (EntryPoint.SuitChangeCoroutine); HeartLink holds a cell for each of the other idols.
        public static readonly Dictionary<string, string[]> DesignerChildren = new Dictionary<string, string[]>
        {
            { "IdolSelect", Thumbnails("Group1", 6).Concat(Thumbnails("Group2", 5)).ToArray() },
            // the love gauge: one gauge a idol, the touched idol's shown
            { "LoveGauge/GaugeParent", Enumerable.Range(1, 11).Select(i => "Idol" + i + ":Penguin.View.Common.GaugeImage").ToArray() },
            // Home's touch effects (Live2DTouchEffect): particles; the love-up effect's last one is for the vertical screen
            { "Home/Prefabs/04210100", new[] { "Hearts:UnityEngine.ParticleSystem", "VerticalHearts:UnityEngine.ParticleSystem" } },
            { "Home/Prefabs/04210200", new[] { "Sparkles:UnityEngine.ParticleSystem" } },
            // the Card scene's medal exchange, a sub-scene that no field of its root names
            // and its row of the three medals (MedalType)
            { "Penguin.View.Card.EntryPoint", new[] { "MedalExchange:Penguin.View.Card.MedalExchange" }
                .Concat(Enumerable.Range(0, 3).Select(i => "MedalExchange/MedalItems" + i + ":Penguin.View.Card.MedalExchangeItem")).ToArray() },
            { "SideStoryIdol", Thumbnails("Group1", 6).Concat(Thumbnails("Group2", 5)).ToArray() },
            { "EntryPoint/Live2dImage", new[] { ":Penguin.View.Common.SubSceneUITransition" } },
            { "HeartLink/CellContainer", Enumerable.Range(1, 10).Select(i => "Cell" + i + ":Penguin.View.Idol.HeartLinkCell").ToArray() },
            // the friend dialog's tabs: the friends, the applications received and sent, the search
            { "FriendDialogItem(Clone)/TabGroup", new[] { "FriendListTab", "ReceivedTab", "SentTab", "SearchTab" }.Select(t => t + ":Jigbox.Components.BasicToggle").ToArray() },
            // the song list's category tabs
            { "LiveMusicSelect/CategoryToggle", new[] { "Permanent:Jigbox.Components.BasicToggle", "Campaign:Jigbox.Components.BasicToggle" } },
            // the live event's difficulty choice: a toggle a difficulty (LiveDifficulty's order)
            { "LiveEventDifficultySelectDialogItem(Clone)/Toggle", new[] { "Easy", "Normal", "Hard", "Pro" }.Select(t => t + "Toggle:Jigbox.Components.BasicToggle").ToArray() },
            // the filter dialog's groups (its prefabs, by field name): the group's title above its choices
            { "listGroupPrefab", new[] { "Title:Jigbox.Components.TextView" } },
            { "gridGroupPrefab", new[] { "Title:Jigbox.Components.TextView" } },
        };

        // What the scenes' designers set on a script's serialized values, by the script's type name: the live's
        // note lanes (an arc of buttons below the notes' spawn point) seen through its orthographic background camera;
        // a song's difficulties, toggles of their DifficultyToggle's group; the song list's category tabs; the friend
        // dialog's tabs; the profile's message field, the one its profile tab shows; the sandboxes' values, and buttons
        // wired to their methods.
        public static readonly Dictionary<string, Action<object>> DesignerValues = new Dictionary<string, Action<object>>
        {
            { "Penguin.View.LivePerformance.NoteLocusComputer", o => Set(o, "buttonCenter", new Vector2(0f, 1.5f), "noteSpawnCenter", new Vector2(0f, 1.5f),
                "noteTapRadius", 3.5f, "rightButtonDegree", -10f, "leftButtonDegree", -170f) },
            { "Penguin.View.LivePerformance.CameraManager", o => ((Camera)Field(o, "bgCamera").GetValue(o)).orthographic = true },
            { "Penguin.View.LivePrepare.LiveMusicDifficulty", o => InGroup(((Component)o).gameObject) },
            // the song list's category tabs (LiveCategory's permanent and campaign lives), whose changes its script follows
            { "Penguin.View.LivePrepare.LiveMusicSelect", o => Tabs((Jigbox.Components.ToggleGroup)Field(o, "categoryToggle").GetValue(o)) },
            { "Penguin.View.Friend.FriendDialogItem", o => Tabs((Jigbox.Components.ToggleGroup)Field(o, "tabGroup").GetValue(o), (MonoBehaviour)o, "OnActiveTabChanged") },
            { "Penguin.View.Common.Dialog.UserDetailDialogItem", o => Set(o, "messageField", Field(Field(o, "profile").GetValue(o), "messageInputField").GetValue(Field(o, "profile").GetValue(o))) },
            // the sound workspace's scene plays a story BGM at its start; its beat editor scrolls its cells in its content and
            // has the buttons of its public methods
            { "Penguin.Sandbox.SoundWorkspace.SoundWorkspace", o => Set(o, "cueName", "bgm_0001", "play", true) },
            { "Penguin.Sandbox.SoundWorkspace.BeatSyncEditor", o => Buttons(ScrollContent(o), "Compress", "CheckOffAll") },
            // the trimming sandbox's scene: the gacha result's trims (masterdata/real/)
            { "Penguin.Sandbox.TrimChan.TrimChan", o => Set(o, "masterDataFilename", "m_card_image_gacha_result.tsv") },
            // a Live2D motion clip: its length, two seconds
            { "Penguin.View.Live2D.MotionClip", o => ((Penguin.View.Live2D.MotionClip)o).SetStopTime(2f) },
            // an idol's Live2D model (the Cubism core stand-in's moc): its hit parts (Suit.ColliderPartNames), a rectangle each
            // on a figure two units tall standing on its origin
            { "Live2D.Cubism.Core.CubismMoc", o => ((Live2D.Cubism.Core.CubismMoc)o).Bytes = System.Text.Encoding.ASCII.GetBytes("MOC3"
                + "D_REF_PT_HEAD -0.2 1.8 0.2 2\nD_REF_PT_FACE -0.2 1.5 0.2 1.8\nD_REF_PT_NECK -0.1 1.4 0.1 1.5\n"
                + "D_REF_PT_ARM_R -0.4 0.9 -0.25 1.4\nD_REF_PT_ARM_L 0.25 0.9 0.4 1.4\nD_REF_PT_HAND_R -0.45 0.75 -0.25 0.9\n"
                + "D_REF_PT_HAND_L 0.25 0.75 0.45 0.9\nD_REF_PT_HIP -0.25 0.8 0.25 1\nD_REF_PT_LEG_R -0.2 0 0 0.8\nD_REF_PT_LEG_L 0 0 0.2 0.8\n") },
            // the dialog sandbox's buttons, each wired to its Click method
            { "Penguin.Sandbox.DialogTest.EntryPoint", o => Buttons(o, "ClickNormalButton", "ClickMultipleNormalButton", "ClickSystemButton", "ClickCloseAllButton") },
            // the live event's difficulty toggles, in their group
            { "Penguin.View.LiveEvent.LiveEventDifficultySelectDialogItem", o => Tabs((Jigbox.Components.ToggleGroup)Field(o, "toggle").GetValue(o)) },
            // the favourite idol select's yes button stands in its confirm (shown once an idol is picked)
            { "Penguin.View.Title.FavoriteIdolSelect", o => Under(o, "yesButton", ((GameObject)Field(o, "confirm").GetValue(o)).transform) },
            // the card detail's other-shot switch stands in a frame of its own, which the detail hides for a card without one
            { "Penguin.View.Card.CardDetailDialogItem", o => Under(o, "cardSwitch", null) },
        };

        // How many elements the scenes' designers put in a script's array of components: the shop sandbox's purchase
        // buttons, one a virtual-money product of masterdata/.
        public static readonly Dictionary<string, int?> DesignerArrayLengths = new Dictionary<string, int?>
        {
            { "Penguin.Sandbox.Shop.EntryPoint.purchaseButton", 2 },
        };

        private static Assembly penguin;

        private static FieldInfo Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        private static void InGroup(GameObject toggle)
        {
            GameObject holder = toggle.transform.parent.gameObject;
            Jigbox.Components.ToggleGroup group = holder.GetComponent<Jigbox.Components.ToggleGroup>() ?? holder.AddComponent<Jigbox.Components.ToggleGroup>();
            group.Add(toggle.AddComponent<Jigbox.Components.BasicToggle>());
        }

        // A scroll rect on the script's object whose content is a child of it.
        private static object ScrollContent(object o)
        {
            GameObject holder = ((Component)o).gameObject;
            UnityEngine.UI.ScrollRect scroll = holder.GetComponent<UnityEngine.UI.ScrollRect>() ?? holder.AddComponent<UnityEngine.UI.ScrollRect>();
            GameObject content = new GameObject("Content");
            content.transform.SetParent(holder.transform, false);
            scroll.content = content.AddComponent<RectTransform>();
            return o;
        }

        // A button for each of the script's methods, named after it (less its "Click"; "Button" added), whose click calls it.
        private static void Buttons(object o, params string[] methods)
        {
            foreach (string method in methods)
            {
                GameObject button = new GameObject(method.StartsWith("Click", StringComparison.Ordinal) ? method.Substring("Click".Length) : method + "Button");
                button.transform.SetParent(((Component)o).transform, false);
                MethodInfo call = o.GetType().GetMethod(method);
                button.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => call.Invoke(o, null));
            }
        }

        // A tab group: its toggles, the first on, and the handler its designer named for a change of tab (none: its
        // script adds its own).
        private static void Tabs(Jigbox.Components.ToggleGroup group, MonoBehaviour handler = null, string method = null)
        {
            Jigbox.Components.BasicToggle[] toggles = group.GetComponentsInChildren<Jigbox.Components.BasicToggle>(true);
            toggles[0].IsOn = true;
            foreach (Jigbox.Components.BasicToggle toggle in toggles)
            {
                group.Add(toggle);
            }
            if (handler != null)
            {
                group.OnActiveToggleChangedDelegates.Add(handler, method);
            }
        }

        // The script's part laid under another object (none: a frame of its own, named after it), where it stands on the script.
        private static void Under(object o, string field, Transform parent)
        {
            Transform part = ((Component)Field(o, field).GetValue(o)).transform;
            if (part.parent != ((Component)o).transform)
            {
                return;
            }
            if (parent == null)
            {
                parent = new GameObject(part.name + "Frame").transform;
                parent.SetParent(part.parent, false);
            }
            part.SetParent(parent, false);
        }

        private static void Set(object o, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                Field(o, (string)namesAndValues[i]).SetValue(o, namesAndValues[i + 1]);
            }
        }

        private static void ApplyDesignerValues(object o)
        {
            Action<object> set;
            if (DesignerValues.TryGetValue(o.GetType().FullName, out set))
            {
                set(o);
            }
        }

        private static IEnumerable<string> Thumbnails(string row, int count)
        {
            return Enumerable.Range(1, count).Select(i => row + "/Idol" + i + ":Penguin.View.Common.Card.IdolThumbnailMedium");
        }

        public static string[] DesignerChildrenOf(string path)
        {
            foreach (KeyValuePair<string, string[]> entry in DesignerChildren)
            {
                // a placeholder not named after its script ("/" + its path) only by a key naming it with its parent, a root by its type;
                // a field's prefab by its name
                if ((path.EndsWith("/" + entry.Key, StringComparison.Ordinal) && (path[0] != '/' || entry.Key.Contains("/") || path == "/" + entry.Key)) || path == entry.Key)
                {
                    return entry.Value;
                }
            }
            return null;
        }

        public static string DesignerName(string path)
        {
            foreach (KeyValuePair<string, string> entry in DesignerNames)
            {
                if (path.EndsWith("/" + entry.Key, StringComparison.Ordinal))
                {
                    return entry.Value;
                }
            }
            return null;
        }

        // The root type of the scene, or null when the scene is unknown or its type is not built.
        public static Type Resolve(string sceneName)
        {
            string typeName;
            if (sceneName == null || !RootTypes.TryGetValue(sceneName, out typeName))
            {
                return null;
            }
            if (penguin == null)
            {
                penguin = Assembly.Load("Penguin");
            }
            // The sub-scenes of a scene are saved inactive: the scene's root activates the one it shows.
            EngineHost.InactiveInScene = penguin.GetType("Penguin.View.SubSceneBase", false);
            EngineHost.DesignerName = DesignerName;
            EngineHost.DesignerChildren = DesignerChildrenOf;
            EngineHost.DesignerValues = ApplyDesignerValues;
            EngineHost.DesignerArrayLength = field => DesignerArrayLengths.TryGetValue(field, out int? length) ? length : null;
            return penguin.GetType(typeName, false);
        }
    }
}
