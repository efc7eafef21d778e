/*
 * Holds a fixed set of named scene descriptors and a lookup from name to instance. Each static
 * instance registers itself in the shared dictionary from the private constructor. Lookup by name
 * therefore works once the class's static fields are initialized, and no other instances can be
 * created.
 */
namespace Penguin
{
    using System.Collections.Generic;

    public sealed class SceneInfo
    {
        public static readonly SceneInfo LivePerformance = new SceneInfo("LivePerformance");
        public static readonly SceneInfo Title = new SceneInfo("Title");
        public static readonly SceneInfo Home = new SceneInfo("Home");
        public static readonly SceneInfo Notice = new SceneInfo("Notice");
        public static readonly SceneInfo StorySelect = new SceneInfo("StorySelect");
        public static readonly SceneInfo Story = new SceneInfo("Story");
        public static readonly SceneInfo Card = new SceneInfo("Card");
        public static readonly SceneInfo Idol = new SceneInfo("Idol");
        public static readonly SceneInfo LivePrepare = new SceneInfo("LivePrepare");
        public static readonly SceneInfo LiveResult = new SceneInfo("LiveResult");
        public static readonly SceneInfo LiveEvent = new SceneInfo("LiveEvent");
        public static readonly SceneInfo Gacha = new SceneInfo("GachaTicket");
        public static readonly SceneInfo Album = new SceneInfo("Album");
        public static readonly SceneInfo Settings = new SceneInfo("Settings");
        public static readonly SceneInfo SoundTestPlayer = new SceneInfo("SoundTestPlayer");
        public static readonly SceneInfo StoryViewer = new SceneInfo("StoryViewer");
        public static readonly SceneInfo SoundManPrepare = new SceneInfo("SoundManPrepare");
        public static readonly SceneInfo SoundMan = new SceneInfo("SoundMan");
        public static readonly SceneInfo MotionEventEditor = new SceneInfo("MotionEventEditor");
        /// <summary>
        /// Left without an initializer because static fields initialize in textual order. An
        /// initializer here would run after the instances above and discard what they had
        /// registered, so the constructor creates the dictionary lazily instead.
        /// </summary>
        private static Dictionary<string, SceneInfo> scenes;

        private SceneInfo(string name)
        {
            this.Name = name;
            if (scenes == null)
            {
                scenes = new Dictionary<string, SceneInfo>();
            }
            // On a duplicate name the first instance keeps the slot; the later one still exists
            // but GetSceneInfo never returns it.
            if (!scenes.ContainsKey(name))
            {
                scenes.Add(name, this);
            }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Looks up by the registered Name, not the field name, so Gacha is found under
        /// "GachaTicket". An unknown name logs an error and returns null, so callers must handle
        /// null.
        /// </summary>
        public static SceneInfo GetSceneInfo(string name)
        {
            if (scenes != null && scenes.ContainsKey(name))
            {
                return scenes[name];
            }
            PeLogger.Error("No such scene info found with name:" + name);
            return null;
        }
    }
}
