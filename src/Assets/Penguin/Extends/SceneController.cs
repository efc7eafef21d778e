/*
 * Adapts the stackable scene lifecycle to public delegate fields, so other code reacts to awake,
 * escape, suspend, resume and out-transition callbacks by subscribing to them. When the out
 * transition finishes, it resets the entry point's Live2D state if that entry point implements the
 * Live2D interface. If a next scene is named, it then unspawns the favorite idol model pool and
 * raises the event. It then hands off to the base class. OnLoadStart and OnLoadComplete bracket a
 * load by clearing and then setting the transition-ready flag.
 */
namespace Penguin.Extends
{
    using Jigbox.SceneTransition;
    using OnReadyEvent = System.Action<object>;
    using System;
    using EntryPoint = Penguin.View.EntryPointBase;
    using Live2DEntryPoint = Penguin.View.ILive2DEntryPoint;
    using Penguin.View;
    using Penguin.View.Common;
    using Penguin.View.Live2D;

    public abstract class SceneController : StackableBaseSceneController
    {
        public Action<string> FinishSceneOutTransitionEvent;
        public OnReadyEvent AwakeEvent;
        public Action EscapeEvent;
        public Action SuspendEvent;
        public Action ResumeEvent;
        public EntryPoint EntryPoint;

        public void OnLoadStart()
        {
            IsReadyInTransition = false;
        }

        public void OnLoadComplete()
        {
            IsReadyInTransition = true;
        }

        protected override void OnFinishSceneOutTransition(string nextSceneName)
        {
            bool isNextSceneSpecified = !String.IsNullOrEmpty(nextSceneName);
            // Only entry points implementing the Live2D interface are touched here; any other
            // entry point goes straight to the pool and event steps.
            Live2DEntryPoint json = this.EntryPoint as Live2DEntryPoint;
            if (json != null)
            {
                bool isHome = this.EntryPoint is Penguin.View.Home.EntryPoint;
                bool isIdol = this.EntryPoint is Penguin.View.Idol.EntryPoint;
                // With no next scene named, Home and Idol entry points keep their motion, and
                // other Live2D entry points get their motion reset but keep their position.
                if (!isNextSceneSpecified)
                {
                    if (!isHome && !isIdol)
                    {
                        json.ResetLive2DMotion();
                    }
                }
                else
                {
                    // Leaving for a named scene resets both motion and position.
                    json.ResetLive2DMotion();
                    json.ResetLive2DPosition();
                }
            }
            if (isNextSceneSpecified)
            {
                SingletonMonoBehaviour<FavoriteIdolModelPool>.Instance.UnSpawn();
            }
            // A null or empty scene name never raises the event, even when handlers are attached.
            if (FinishSceneOutTransitionEvent != null && isNextSceneSpecified)
            {
                FinishSceneOutTransitionEvent(nextSceneName);
            }
            base.OnFinishSceneOutTransition(nextSceneName);
        }

        protected override void OnEscape()
        {
            // Escape input is dropped while loading is guarded, so no handler runs.
            if (Loading.IsGuarded)
            {
                return;
            }
            if (EscapeEvent != null)
            {
                EscapeEvent();
            }
        }

        protected override void OnAwake(object passingData)
        {
            if (AwakeEvent != null)
            {
                AwakeEvent(passingData);
            }
        }

        protected override void OnSuspend()
        {
            this.SuspendEvent.NullSafeInvoke();
        }

        protected override void OnResume()
        {
            this.ResumeEvent.NullSafeInvoke();
        }
    }
}
