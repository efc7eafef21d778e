/*
 * Opens the common dialog with the FAQ item, passing a parameter built from a title key and a
 * message key.
 */
using Penguin.View.Settings;
using Jackpot;

namespace Penguin.View.Common.Dialog
{
    public class FaqDialog
    {
        public static Base Open(string titleKey, string messageKey)
        {
            IMemory parameter = FaqDialogItem.CreateParameter(titleKey, messageKey);
            return Dialog.CommonDialog.Open(AssetPath.FaqDialogItemPath, parameter);
        }
    }
}
