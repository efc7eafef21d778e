/*
 * Button handlers for a dialog test scene. They open the TestDialog prefab from Resources
 * normally, three times with an index parameter, or as a system dialog using a smaller prefab.
 * Another handler closes every dialog through Base.
 */
using UnityEngine;

namespace Penguin.Sandbox.DialogTest
{
    using Jackpot;
    using Penguin.View.Common.Dialog;

    public class EntryPoint : MonoBehaviour
    {
        public void ClickNormalButton()
        {
            Base.Open(Resources.Load<GameObject>("TestDialog"), null);
        }

        public void ClickMultipleNormalButton()
        {
            for (int i = 0; i < 3; i++)
            {
                // A fresh Memory is made on each iteration, so each dialog gets its own index (0,
                // 1, 2), which TestDialog shows as its input text.
                Memory parameter = new Memory();
                parameter.Set("index", i);
                Base.SuspendOrOpen(Resources.Load<GameObject>("TestDialog"), parameter);
            }
        }

        public void ClickSystemButton()
        {
            Base.SystemOpen(Resources.Load<GameObject>("TestDialogSmall"), null);
        }

        public void ClickCloseAllButton()
        {
            Base.CloseAll();
        }
    }
}
