// Stands in for Jigbox.SceneTransition.SceneTransitionManager: runs one scene transition at a time. When the
// transition's out-part is done it tells the current scene controller, loads the next scene (if the transition
// names one) through the engine's SceneManager, tells the transition when the scene has loaded, and is ready for
// the in-part once the scene controller of the new scene says so.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jigbox.SceneTransition
{
    public class SceneTransitionManager : MonoBehaviour
    {
        private static SceneTransitionManager instance;

        private BaseSceneTransitionController transition;
        private AsyncOperation loading;
        private bool readyLoadScene;
        private bool sceneLoaded;

        public static SceneTransitionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("SceneTransitionManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<SceneTransitionManager>();
                }
                return instance;
            }
        }

        internal static SceneTransitionManager Current
        {
            get { return instance; }
        }

        public string DefaultTransitionPrefabPath { get; set; }

        public bool IsTransition
        {
            get { return this.transition != null; }
        }

        // The out-transition is over: the next scene may be loaded (or the sub-scene switched).
        public bool IsReadyLoadScene
        {
            get { return this.readyLoadScene; }
        }

        public bool IsReadyInTransition
        {
            get
            {
                if (this.loading != null)
                {
                    return false;
                }
                StackableBaseSceneController controller = StackableSceneManager.Instance.CurrentController;
                return controller == null || controller.IsReadyInTransition;
            }
        }

        // Makes a transition from the prefab at the path (the default one when the path is empty), with the
        // transition script the prefab is named after when there is one.
        public BaseSceneTransitionController CreateTransition(string prefabPath)
        {
            string path = string.IsNullOrEmpty(prefabPath) ? this.DefaultTransitionPrefabPath : prefabPath;
            if (string.IsNullOrEmpty(path))
            {
                return new GameObject("SceneTransition").AddComponent<BaseSceneTransitionController>();
            }
            GameObject go = Instantiate(Resources.Load<GameObject>(path));
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            Type type = PrefabScripts.Named(go.name, typeof(BaseSceneTransitionController)) ?? typeof(BaseSceneTransitionController);
            return (BaseSceneTransitionController)go.GetComponent(type);
        }

        public bool Begin(BaseSceneTransitionController transition)
        {
            if (this.IsTransition || transition == null)
            {
                return false;
            }
            this.transition = transition;
            this.readyLoadScene = false;
            DontDestroyOnLoad(transition.gameObject);
            transition.BeginTransition();
            return true;
        }

        internal void FinishOutTransition(BaseSceneTransitionController transition)
        {
            if (transition != this.transition || this.readyLoadScene)
            {
                return;
            }
            this.readyLoadScene = true;
            string next = transition.NextSceneName;
            StackableBaseSceneController controller = StackableSceneManager.Instance.CurrentController;
            if (controller != null)
            {
                controller.NoticeFinishSceneOutTransition(next);
            }
            transition.RunLoadAction();
            if (string.IsNullOrEmpty(next))
            {
                // no scene to load: the transition hears so in the next update, once it holds
                this.sceneLoaded = true;
                return;
            }
            this.loading = SceneManager.LoadSceneAsync(next);
        }

        internal void FinishInTransition(BaseSceneTransitionController transition)
        {
            if (transition == (object)this.transition)
            {
                this.transition = null;
                this.readyLoadScene = false;
                this.sceneLoaded = false;
                this.loading = null;
            }
        }

        private void Update()
        {
            if (this.sceneLoaded || (this.loading != null && this.loading.isDone))
            {
                this.sceneLoaded = false;
                this.loading = null;
                if (this.transition != null)
                {
                    this.transition.NoticeFinishSceneLoad();
                }
            }
        }
    }
}
