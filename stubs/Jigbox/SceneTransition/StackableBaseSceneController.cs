// Stands in for Jigbox.SceneTransition.StackableBaseSceneController: the controller of a scene on the scene
// stack. On Start it registers with StackableSceneManager and is woken with the data pushed for its scene; it is
// told when the out-transition that leaves it finishes, of the escape key, and of the app's suspend and resume.
using UnityEngine;

namespace Jigbox.SceneTransition
{
    public class StackableBaseSceneController : MonoBehaviour
    {
        private bool isReadyInTransition = true;

        public bool IsReadyInTransition
        {
            get { return this.isReadyInTransition; }
            protected set { this.isReadyInTransition = value; }
        }

        public string SceneName { get; private set; }

        protected virtual void OnAwake(object passingData)
        {
        }

        protected virtual void OnFinishSceneOutTransition(string nextSceneName)
        {
        }

        protected virtual void OnEscape()
        {
        }

        protected virtual void OnSuspend()
        {
        }

        protected virtual void OnResume()
        {
        }

        internal void NoticeFinishSceneOutTransition(string nextSceneName)
        {
            this.OnFinishSceneOutTransition(nextSceneName);
        }

        private void Start()
        {
            this.SceneName = this.gameObject.scene.name;
            object data = StackableSceneManager.Instance.Register(this);
            this.OnAwake(data);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !SceneTransitionManager.Instance.IsTransition)
            {
                this.OnEscape();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                this.OnSuspend();
            }
            else
            {
                this.OnResume();
            }
        }

        private void OnDestroy()
        {
            StackableSceneManager manager = StackableSceneManager.Current;
            if (manager != null)
            {
                manager.Unregister(this);
            }
        }
    }
}
