/*
 * Keeps the tutorial step that was current before a tutorial action; it is set through
 * PrepareBeforeTutorialAction or directly.
 */
using Penguin.DM.Dbapi;

// チュートリアルで保持する情報

namespace SelmeVel
{
    public class Tutorial
    {
        public TutorialStep BeforeTutorialStep { get; set; }

        public Tutorial()
        {
        }

        public void PrepareBeforeTutorialAction(TutorialStep beforeTutorialStep)
        {
            this.BeforeTutorialStep = beforeTutorialStep;
        }
    }
}
