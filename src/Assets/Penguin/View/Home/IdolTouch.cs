/*
 * Sub-scene for the idol touch screen, using the clear-fade transition asset; BindEntryPoint
 * stores the entry point and wires the back button to its Back action, and Setup only defers to
 * the base class.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.Extends;

namespace Penguin.View.Home
{
    public class IdolTouch : SubSceneBase
    {
        [UnityEngine.SerializeField]
        private SimpleButton backButton;

        private EntryPoint entryPoint;

        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
            backButton.AddEvent(InputEventType.OnClick, e.Back);
        }

        public override void Setup(object param)
        {
            base.Setup(param);
        }
    }
}
