/*
 * A Yes/No dialog that warns about present box space. The static Open packs a
 * PresentBoxSpaceMessage and a yes-callback into a Memory and opens the prefab. Setup copies the
 * message's texts into the view, and OnYes closes the dialog and then runs the callback.
 */
using Penguin.DM.Dbapi;
using static Penguin.DM.ShopDM;
using System;
using Jigbox.Components;
using Jackpot;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Shop
{
    public class PresentBoxAlertDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// These keys link Open to Setup and OnYes; they must match on both sides.
        /// </summary>
        static readonly string PresentBoxSpaceMessageKey = "PresentBoxSpaceMessageKey";
        static readonly string YesCallbackKey = "YesCallbackKey";

        string title;

        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return CommonDialog.DialogAttribute.YesButton |
                       CommonDialog.DialogAttribute.NoButton;
            }
        }

        public override string Title
        {
            get
            {
                return title;
            }
        }

        public static void Open(PresentBoxSpaceMessage message, Action yesCallback)
        {
            var parameter = new Memory();
            parameter.Set(PresentBoxSpaceMessageKey, message);
            parameter.Set(YesCallbackKey, yesCallback);
            CommonDialog.Open(AssetPath.PresentBoxAlertDialogItemPath, parameter);
        }

        public override void Setup(IMemory parameter)
        {
            // Kept so that OnYes can read the callback later.
            Parameter = parameter;
            PresentBoxSpaceMessage message = parameter.Get<PresentBoxSpaceMessage>(PresentBoxSpaceMessageKey);

            title = message.Title;
            warningMessage.Text = message.WarningMessage;
            presentCountMessage.Text = message.PresentCountMessage;
            confirmMessage.Text = message.ConfirmMessage;
        }

        public override void OnYes()
        {
            // Closes first and then runs the callback; a null callback is skipped by
            // NullSafeInvoke.
            DialogBase.Close();
            Parameter.Get<Action>(YesCallbackKey).NullSafeInvoke();
        }

        [UnityEngine.SerializeField] TextView warningMessage;
        [UnityEngine.SerializeField] TextView presentCountMessage;
        [UnityEngine.SerializeField] TextView confirmMessage;
    }
}
