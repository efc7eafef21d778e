// Stands in for Jigbox.NovelKit.AdvUIManager: the scenario's UI and input. A tap on it (or a call of
// OnClickScreen) shows the rest of the text, or goes on past a click wait; it also switches auto play, skips
// to the end, opens the backlog and hides the window.
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jigbox.NovelKit
{
    public class AdvUIManager : MonoBehaviour, IPointerClickHandler
    {
        protected AdvMainEngine engine;

        protected AdvScenarioStatusManager statusManager;

        protected AdvWindowManager windowManager;

        protected AdvBacklogManager backlogManager;

        [SerializeField]
        protected bool stopVoiceWithClick = true;

        public AdvWindowManager WindowManager
        {
            get { return this.windowManager; }
        }

        // The wait states during which a tap does nothing.
        public int BlockProgressWait { get; set; } = ~(AdvPlayStateManager.PlayState.WaitClick | AdvPlayStateManager.PlayState.WaitSound | AdvPlayStateManager.PlayState.WaitAuto);

        // Whether a text waits for its voice only when the voice is reserved with it.
        public bool IsSingleTextMode { get; set; }

        public virtual void Init(AdvMainEngine engine)
        {
            this.engine = engine;
            this.statusManager = engine.StatusManager;
            this.windowManager.Init(this.OnEndShowText, engine.Settings.EngineSetting.NewLineTag);
        }

        public virtual void ShowWindow()
        {
            this.windowManager.Show();
        }

        public void HideWindow()
        {
            this.windowManager.Hide();
        }

        public void SetText(AdvWindowTextController.TextInfo info)
        {
            this.windowManager.SetText(info);
            this.backlogManager.SetText(info);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            this.OnClickScreen();
        }

        internal void Attach(AdvWindowManager windowManager, AdvBacklogManager backlogManager)
        {
            this.windowManager = windowManager;
            this.backlogManager = backlogManager;
        }

        internal void NoticePlayModeChange(AdvPlayModeManager.PlayMode mode)
        {
            this.OnPlayModeChange(mode);
        }

        [AuthorizedAccess]
        protected virtual void OnClickAuto()
        {
            if (!this.engine.IsPlaying)
            {
                return;
            }
            this.statusManager.Mode.SwitchMode(AdvPlayModeManager.PlayMode.Auto);
            if (this.windowManager.IsEndShowText && this.statusManager.State.IsWait(AdvPlayStateManager.PlayState.WaitClick))
            {
                this.statusManager.State.WaitRelease(AdvPlayStateManager.PlayState.WaitClick);
            }
        }

        [AuthorizedAccess]
        protected virtual void OnClickSkip()
        {
            if (this.engine.IsPlaying)
            {
                this.engine.EndScenario();
            }
        }

        [AuthorizedAccess]
        protected virtual void OnClickBacklog()
        {
            this.backlogManager.Toggle();
        }

        [AuthorizedAccess]
        protected virtual void OnHideWindow()
        {
            this.HideWindow();
        }

        [AuthorizedAccess]
        protected virtual void OnClickScreen()
        {
            if (!this.engine.IsPlaying || this.backlogManager.IsShow)
            {
                return;
            }
            if (!this.windowManager.IsShow)
            {
                this.ShowWindow();
                return;
            }
            if (this.statusManager.State.IsWait(this.BlockProgressWait))
            {
                return;
            }
            if (!this.windowManager.IsEndShowText || !this.statusManager.State.IsWait(AdvPlayStateManager.PlayState.WaitClick))
            {
                this.engine.Player.ExecuteToWaitClick();
                this.engine.MovementManager.EndAll();
                this.engine.Player.DelayManager.EndAll();
                this.windowManager.ActiveWindow.TextController.ShowTextAll();
            }
            else
            {
                this.statusManager.State.WaitRelease(AdvPlayStateManager.PlayState.WaitClick);
                this.statusManager.State.WaitRelease(AdvPlayStateManager.PlayState.WaitSound);
            }
            if (this.stopVoiceWithClick && this.engine.SoundManager != null)
            {
                this.engine.SoundManager.StopVoice();
            }
        }

        protected virtual void OnPlayModeChange(AdvPlayModeManager.PlayMode mode)
        {
        }

        // The text is all shown: reserved waits start; in auto play the click wait ends by itself.
        private bool OnEndShowText()
        {
            AdvPlayStateManager state = this.statusManager.State;
            state.ApplyReservation();
            if (this.statusManager.Mode.IsAuto && state.IsWait(AdvPlayStateManager.PlayState.WaitClick))
            {
                state.WaitRelease(AdvPlayStateManager.PlayState.WaitClick);
                if (state.IsExecute)
                {
                    this.statusManager.Mode.Wait();
                }
                return false;
            }
            return true;
        }
    }
}
