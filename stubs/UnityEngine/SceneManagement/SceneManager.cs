// Stands in for Unity's UnityEngine.SceneManagement.SceneManager. Scenes are not files here: loading a scene
// (at the end of the frame, as Unity does) destroys the last scene's objects (not the DontDestroyOnLoad ones),
// asks the host's scene list (EngineHost.SceneResolver) for the root component type, makes the root object
// (named "EntryPoint" when the type derives from EntryPointBase, else the type's name) beside the scene's
// "Main Camera", adds the component
// and fills its serialized references as a scene would (SceneFiller) before it wakes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static string pendingLoad;
        private static AsyncOperation pendingOperation;

        internal static int CurrentHandle { get; private set; }

        public static Scene GetActiveScene()
        {
            return new Scene(CurrentHandle);
        }

        public static void LoadScene(string sceneName)
        {
            pendingLoad = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingLoad = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static string NameOf(int handle)
        {
            string name;
            return names.TryGetValue(handle, out name) ? name : string.Empty;
        }

        internal static void ProcessPendingLoad()
        {
            while (pendingLoad != null)
            {
                string name = pendingLoad;
                AsyncOperation operation = pendingOperation;
                pendingLoad = null;
                pendingOperation = null;
                LoadNow(name);
                if (operation != null)
                {
                    operation.done = true;
                }
            }
        }

        internal static bool LoadNow(string sceneName)
        {
            Type rootType = EngineHost.SceneResolver == null ? null : EngineHost.SceneResolver(sceneName);
            if (rootType == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or its root type is not built");
                return false;
            }
            PlayerLoop.DestroyScene(false);
            CurrentHandle++;
            names[CurrentHandle] = sceneName;
            Time.LevelLoaded();
            SceneFiller.NewScene();
            string rootName = rootType.Name;
            for (Type t = rootType; t != null; t = t.BaseType)
            {
                if (t.Name == "EntryPointBase")
                {
                    rootName = "EntryPoint";
                    break;
                }
            }
            PlayerLoop.BeginDeferred();
            try
            {
                // the camera every scene holds (Unity's "Main Camera" of a 2D scene: every layer, drawn first, orthographic,
                // ten units before the scene's origin)
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.transform.position = new Vector3(0f, 0f, -10f);
                Camera main = camera.AddComponent<Camera>();
                main.depth = -1f;
                main.orthographic = true;
                GameObject root = new GameObject(rootName);
                Component component = root.AddComponent(rootType);
                SceneFiller.FillScene(component);
                PlayerLoop.WakeLast(component);
            }
            finally
            {
                PlayerLoop.EndDeferred();
            }
            return true;
        }

        internal static void Reset()
        {
            names.Clear();
            pendingLoad = null;
            pendingOperation = null;
            CurrentHandle = 0;
        }
    }
}
