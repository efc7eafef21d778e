// Stands in for Jigbox.SceneTransition.BaseSceneTransitionController: one scene transition. Each frame it runs
// the hook of its state: the out-transition, a hold while the next scene loads, the wait until the new scene is
// ready, the in-transition. The hooks here finish at once; subclasses (fades) override them.
using System;
using UnityEngine;

namespace Jigbox.SceneTransition
{
    public class BaseSceneTransitionController : MonoBehaviour
    {
        public enum State
        {
            None,
            SceneOutTransition,
            Hold,
            WaitInTransition,
            SceneInTransition,
        }

        protected State state = State.None;

        protected float deltatime;

        protected string nextSceneName = string.Empty;

        private Action loadAction;

        public string NextSceneName
        {
            get { return this.nextSceneName; }
        }

        public void SetLoadAction(string sceneName, Action loadAction)
        {
            this.nextSceneName = sceneName ?? string.Empty;
            this.loadAction = loadAction;
        }

        internal void BeginTransition()
        {
            this.deltatime = 0f;
            this.state = State.SceneOutTransition;
        }

        internal void RunLoadAction()
        {
            if (this.loadAction != null)
            {
                this.loadAction();
            }
        }

        protected void Awake()
        {
            this.OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        protected void Update()
        {
            switch (this.state)
            {
                case State.SceneOutTransition:
                    this.SceneOutTransition();
                    break;
                case State.WaitInTransition:
                    this.WaitInTransition();
                    break;
                case State.SceneInTransition:
                    this.SceneInTransition();
                    break;
            }
        }

        protected virtual void SceneOutTransition()
        {
            this.NoticeMessageFinishOutTransition();
            this.state = State.Hold;
        }

        protected virtual void WaitInTransition()
        {
            if (SceneTransitionManager.Instance.IsReadyInTransition)
            {
                this.state = State.SceneInTransition;
            }
        }

        protected virtual void SceneInTransition()
        {
            this.state = State.None;
            this.NoticeMessageFinishInTransition();
            Destroy(this.gameObject);
        }

        // Called once the next scene has loaded: the transition waits for it to be ready, then goes in.
        protected virtual void OnFinishSceneLoad()
        {
            this.state = State.WaitInTransition;
        }

        internal void NoticeFinishSceneLoad()
        {
            this.OnFinishSceneLoad();
        }

        protected void NoticeMessageFinishOutTransition()
        {
            SceneTransitionManager.Instance.FinishOutTransition(this);
        }

        protected void NoticeMessageFinishInTransition()
        {
            SceneTransitionManager.Instance.FinishInTransition(this);
        }

        protected void OnDestroy()
        {
            SceneTransitionManager manager = SceneTransitionManager.Current;
            if (manager != null)
            {
                manager.FinishInTransition(this);
            }
        }
    }
}
