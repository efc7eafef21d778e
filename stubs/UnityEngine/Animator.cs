// Stands in for Unity's UnityEngine.Animator. There are no controllers or clips here: each state lasts
// StateLength seconds of the engine clock (times speed). Play(name) and SetTrigger(name) enter the state of
// that name, so code that waits for a state's normalizedTime to reach 1 goes on after that time. A state's clip
// ends with its end event, "On{state}End" (OnCloseAnimationEnd after "CloseAnimation"), sent to the scripts of
// the animator's object or, as the scene filler puts a script's animator under it, of the nearest object above.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal const float StateLength = 1f;

        private string stateName = string.Empty;
        private float stateTime;
        private int lastFrame = -1;
        private static readonly List<Animator> playing = new List<Animator>();

        public float speed { get; set; } = 1f;

        public Playables.PlayableGraph playableGraph
        {
            get
            {
                this.Advance();
                return new Playables.PlayableGraph(this.stateTime);
            }
        }

        public void SetTrigger(string name)
        {
            this.Enter(name, 0f);
        }

        public void Play(string stateName)
        {
            this.Enter(stateName, 0f);
        }

        public void Play(string stateName, int layer)
        {
            this.Enter(stateName, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.Enter(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public void Rebind()
        {
            this.stateName = string.Empty;
            this.stateTime = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            this.Advance();
            return new AnimatorStateInfo(this.stateName, this.stateTime / StateLength, StateLength, this);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = this.stateName;
            return new[] { new AnimatorClipInfo(clip) };
        }

        // The default state, entered when the animator started: its clock has run since.
        internal void EnterDefault(string name)
        {
            this.Advance();
            if (this.stateName.Length == 0)
            {
                this.stateName = name;
                if (!playing.Contains(this))
                {
                    playing.Add(this);
                }
            }
        }

        private void Enter(string name, float normalizedTime)
        {
            this.Advance();
            this.stateName = name ?? string.Empty;
            this.stateTime = normalizedTime * StateLength;
            if (!playing.Contains(this))
            {
                playing.Add(this);
            }
        }

        // Each frame, after Update: the end events of the states that have reached their end.
        internal static void SendEndEvents()
        {
            foreach (Animator animator in playing.ToArray())
            {
                if (animator.destroyed)
                {
                    playing.Remove(animator);
                }
                else if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    playing.Remove(animator);
                    string message = "On" + animator.stateName + "End";
                    for (Transform t = animator.transform; t != null; t = t.parent)
                    {
                        MonoBehaviour[] receivers = System.Array.FindAll(t.GetComponents<MonoBehaviour>(), mb => MessageTable.Find(mb.GetType(), message, 0) != null);
                        foreach (MonoBehaviour receiver in receivers)
                        {
                            MessageTable.Send(receiver, message, null);
                        }
                        if (receivers.Length > 0)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // The state's clock runs while the animator is enabled and its object active.
        private void Advance()
        {
            int frame = Time.frameCount;
            if (this.lastFrame >= 0 && frame > this.lastFrame && this.isActiveAndEnabled)
            {
                this.stateTime += (frame - this.lastFrame) * Time.deltaTime * this.speed;
            }
            this.lastFrame = frame;
        }
    }
}
