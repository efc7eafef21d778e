// The host's side of the engine (no Unity type): the Player and the tests drive the engine stand-in
// through this class. It holds the scene list resolver, the log sink, and runs frames.
using System;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Scene name -> root component type (null when the scene is unknown or its type is not built).
        public static Func<string, Type> SceneResolver;

        // Scene objects holding a component of this type are saved inactive in the scenes (a scene's parts that
        // its root shows when their turn comes): they wake when first activated.
        public static Type InactiveInScene;

        // The name a scene's designer gave a placeholder object, by its path under the scene's sub-scene or root
        // (e.g. "MainStoryChapter/ListView/ItemPrefab" -> "MainStoryPartCell": a list's cell prefab, named after the
        // script it holds); null: named after its field.
        public static Func<string, string> DesignerName;

        // The objects a scene's designer laid under a placeholder that no field names, by the placeholder's path:
        // "Group1/Idol1:Penguin.View.Common.Card.IdolThumbnailMedium" (a path under it and the script it holds,
        // of the placeholder's assembly); null or none: nothing laid there.
        public static Func<string, string[]> DesignerChildren;

        // Sets what a scene's designer gave a script's serialized values (numbers, a camera's projection), once its
        // references are filled; null: the values stay blank.
        public static Action<object> DesignerValues;

        // The elements a scene's designer put in a script's array of components, by "Script.FullName.field": that
        // many of its own; null: the scene's components of that type, filled up with blank ones.
        public static Func<string, int?> DesignerArrayLength;

        // Receives each console line of the engine (logs, warnings, errors, exceptions); default: stdout.
        public static Action<string> LogSink = Console.WriteLine;

        public static bool QuitRequested
        {
            get { return Application.isQuitting; }
        }

        // The objects without a parent, in the order they were made.
        public static GameObject[] RootObjects()
        {
            return PlayerLoop.AllGameObjects().FindAll(go => go.transform.parent == null).ToArray();
        }

        // Loads the first scene at once; false (and an error line) when the resolver doesn't know it.
        public static bool LoadFirstScene(string sceneName)
        {
            try
            {
                return SceneManagement.SceneManager.LoadNow(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
        }

        public static void RunFrame()
        {
            try
            {
                PlayerLoop.RunFrame();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // A key (the device's back key is Escape): Input.GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        // A finger on the screen point during the next frame, in the phase given (began, moved, ended).
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.Touch(position, phase);
        }

        // For tests: destroys every object and clears the clock, scenes, settings cache and log listeners.
        public static void Reset()
        {
            PlayerLoop.Reset();
            SceneManagement.SceneManager.Reset();
            SceneFiller.NewScene();
            Time.Reset();
            Random.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Debug.logger.logEnabled = true;
        }

        internal static void Emit(string line)
        {
            Action<string> sink = LogSink;
            if (sink != null)
            {
                sink(line);
            }
        }
    }
}
