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

        // What the scenes' designers chose and the code cannot tell: the script a list's cell prefab holds, by the
        // end of the prefab's path in its scene (or the kind of a component asked for, by its object's path and type).
        public static readonly Dictionary<string, string> DesignerNames = new Dictionary<string, string>
        {
            { "MainStoryChapter/ListView/ItemPrefab", "MainStoryPartCell" },
            { "MainStoryEpisode/ListView/ItemPrefab", "MainStoryEpisodeCell" },
            // the Card scene's top (SubSceneInfo.CardTop is "Top", its script CardTop)
            { "CardTop", "Top" },
            // the present box's list view: a FixedAreaListViewVertical (the kind of component a blank object is asked for)
            { "PresentBoxDialogItem(Clone)/ScrollList/ListViewVertical", "FixedAreaListViewVertical" },
            { "PresentBoxDialogItem(Clone)/ScrollList/ItemPrefab", "PresentItem" },
            // the shop's limited items (AssetPath.ShopLimitItemPath) are ShopItem cells
            { "Shop/ShopLimitItem", "ShopItem" },
            // the title's identity check (AssetPath.UserIdVaildPanel) is a UserValidationPanel
            { "Login/UserIdentityValidation", "UserValidationPanel" },
            // a history's lines are Penguin.View.UserItem cells
            { "HistoryDetailDialogItem(Clone)/ScrollList/ItemPrefab", "UserItem" },
            // the Settings scene's lists: items (a script named like Penguin.View.UserItem), help, related sites
            { "UserItemListDialogItem(Clone)/ScrollList/ItemPrefab", "Penguin.View.Settings.UserItem" },
            { "HelpListDialogItem(Clone)/CellPrefab", "HelpItem" },
            { "RelatedSitesListDialogItem(Clone)/ListView/ItemPrefab", "RelatedSitesItem" },
            // the notice list's cells
            { "NoticeDialogItem(Clone)/ScrollRect/ItemPrefab", "NoticeDialogItemContent" },
        };

        // What the scenes' designers laid under a part that no field names, by the end of the part's path (or in a prefab,
        // by its asset path): the Idol scene's IdolSelect holds one row a group (IdolGroup) of the group's idols'
        // thumbnails (as many as masterdata/ has).
        public static readonly Dictionary<string, string[]> DesignerChildren = new Dictionary<string, string[]>
        {
            { "IdolSelect", Thumbnails("Group1", 6).Concat(Thumbnails("Group2", 5)).ToArray() },
            // the love gauge: one gauge a idol, the touched idol's shown
            { "LoveGauge/GaugeParent", Enumerable.Range(1, 11).Select(i => "Idol" + i + ":Penguin.View.Common.GaugeImage").ToArray() },
            // Home's touch effects (Live2DTouchEffect): particles; the love-up effect's last one is for the vertical screen
            { "Home/Prefabs/04210100", new[] { "Hearts:UnityEngine.ParticleSystem", "VerticalHearts:UnityEngine.ParticleSystem" } },
            { "Home/Prefabs/04210200", new[] { "Sparkles:UnityEngine.ParticleSystem" } },
        };

        private static Assembly penguin;

        private static IEnumerable<string> Thumbnails(string row, int count)
        {
            return Enumerable.Range(1, count).Select(i => row + "/Idol" + i + ":Penguin.View.Common.Card.IdolThumbnailMedium");
        }

        public static string[] DesignerChildrenOf(string path)
        {
            foreach (KeyValuePair<string, string[]> entry in DesignerChildren)
            {
                if (path.EndsWith("/" + entry.Key, StringComparison.Ordinal))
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
            return penguin.GetType(typeName, false);
        }
    }
}
