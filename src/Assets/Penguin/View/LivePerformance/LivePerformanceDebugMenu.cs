/*
 * Draws debug GUI for the live: a button-styled toggle that sets LiveLogicDM.IsDebugAuto, and a
 * label showing the UI random seed.
 */
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
    public class LivePerformanceDebugMenu
    {
        /// <summary>
        /// Uses GUILayout, so it must be called during an OnGUI pass.
        /// </summary>
        public virtual void CustomDebug()
        {
            AutoModeButton();
            UIRandomSeedLabel();
        }

        protected void AutoModeButton()
        {
            LiveLogicDM.IsDebugAuto = GUILayout.Toggle(LiveLogicDM.IsDebugAuto, "Auto Mode", GUI.skin.button);
        }

        protected void UIRandomSeedLabel()
        {
            GUILayout.Label(string.Format("UIランダムシード: {0}", LiveLogicDM.UIRandomSeed), GUI.skin.label);
        }
    }
}
