// Stands in for Jigbox.SceneTransition.StackableSceneManager: keeps the stack of visited scenes, each with the
// data pushed for it, and moves between them through SceneTransitionManager with the default transition:
// LoadScene goes to a scene, BackScene/BackLastScene go back down the stack.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jigbox.SceneTransition
{
    public class StackableSceneManager : MonoBehaviour
    {
        public class StackInfo
        {
            public StackInfo(string sceneName, object data)
            {
                this.SceneName = sceneName;
                this.Data = data;
            }

            public string SceneName { get; private set; }

            public object Data { get; set; }
        }

        private static StackableSceneManager instance;

        private readonly List<StackInfo> stack = new List<StackInfo>();
        private readonly Dictionary<string, StackableBaseSceneController> controllers = new Dictionary<string, StackableBaseSceneController>();

        public static StackableSceneManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("StackableSceneManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<StackableSceneManager>();
                }
                return instance;
            }
        }

        internal static StackableSceneManager Current
        {
            get { return instance; }
        }

        public string CurrentSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        internal StackableBaseSceneController CurrentController
        {
            get { return this.GetSceneController(this.CurrentSceneName); }
        }

        public List<StackInfo> GetStackList()
        {
            return this.stack;
        }

        public void ClearSceneStack()
        {
            this.stack.Clear();
        }

        public void PushSceneStack(string sceneName, object data)
        {
            this.stack.Add(new StackInfo(sceneName, data));
        }

        public void RemoveSceneStack(int count)
        {
            this.stack.RemoveRange(Math.Max(0, this.stack.Count - count), Math.Min(count, this.stack.Count));
        }

        public StackableBaseSceneController GetSceneController(string sceneName)
        {
            StackableBaseSceneController controller;
            if (sceneName != null && this.controllers.TryGetValue(sceneName, out controller) && controller != null)
            {
                return controller;
            }
            return null;
        }

        // Goes to the scene (its entry is pushed by the caller beforehand).
        public void LoadScene(string sceneName)
        {
            this.Transit(sceneName);
        }

        // Goes back to the scene below the current one.
        public void BackScene()
        {
            if (this.IsBusy(this.stack.Count < 2 ? null : this.stack[this.stack.Count - 2].SceneName))
            {
                return;
            }
            if (this.stack.Count < 2)
            {
                Debug.LogWarning("StackableSceneManager: no scene to go back to");
                return;
            }
            this.stack.RemoveAt(this.stack.Count - 1);
            this.Transit(this.stack[this.stack.Count - 1].SceneName);
        }

        // Goes back to the last entry of the scene, dropping the ones above it.
        public void BackLastScene(string sceneName)
        {
            int index = this.stack.FindLastIndex(s => s.SceneName == sceneName);
            if (index < 0)
            {
                Debug.LogWarning("StackableSceneManager: " + sceneName + " is not on the stack");
                return;
            }
            if (this.IsBusy(sceneName))
            {
                return;
            }
            this.stack.RemoveRange(index + 1, this.stack.Count - index - 1);
            this.Transit(sceneName);
        }

        internal object Register(StackableBaseSceneController controller)
        {
            this.controllers[controller.SceneName] = controller;
            StackInfo info = this.stack.FindLast(s => s.SceneName == controller.SceneName);
            return info == null ? null : info.Data;
        }

        internal void Unregister(StackableBaseSceneController controller)
        {
            StackableBaseSceneController registered;
            if (controller.SceneName != null && this.controllers.TryGetValue(controller.SceneName, out registered) && registered == (object)controller)
            {
                this.controllers.Remove(controller.SceneName);
            }
        }

        private bool IsBusy(string sceneName)
        {
            if (!SceneTransitionManager.Instance.IsTransition)
            {
                return false;
            }
            Debug.LogWarning("StackableSceneManager: a transition is running; " + sceneName + " is not loaded");
            return true;
        }

        private void Transit(string sceneName)
        {
            SceneTransitionManager manager = SceneTransitionManager.Instance;
            if (this.IsBusy(sceneName))
            {
                return;
            }
            BaseSceneTransitionController transition = manager.CreateTransition(manager.DefaultTransitionPrefabPath);
            transition.SetLoadAction(sceneName, null);
            manager.Begin(transition);
        }
    }
}
