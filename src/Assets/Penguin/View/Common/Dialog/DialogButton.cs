/*
 * Holds one dialog button as a value: its type, an optional label, an optional callback and
 * whether pressing it should close the dialog.
 */
using System;

namespace Penguin.View.Common.Dialog
{
    public class DialogButton
    {
        public enum Type
        {
            Yes,
            No,
            Cancel
        }

        /// <summary>
        /// With no callback given, Callback stays null and AutoClose is true.
        /// </summary>
        public DialogButton(Type type, string text = null)
        {
            ButtonType = type;
            Text = text;
            AutoClose = true;
        }

        public DialogButton(Type type, Action callback, bool autoClose = true)
        {
            ButtonType = type;
            Callback = callback;
            AutoClose = autoClose;
        }

        public DialogButton(Type type, string text, Action callback, bool autoClose = true)
        {
            ButtonType = type;
            Text = text;
            Callback = callback;
            AutoClose = autoClose;
        }

        /// <summary>
        /// Each access builds a new instance with no text and no callback.
        /// </summary>
        public static DialogButton Yes
        {
            get { return new DialogButton(Type.Yes); }
        }

        public static DialogButton No
        {
            get { return new DialogButton(Type.No); }
        }

        public static DialogButton Cancel
        {
            get { return new DialogButton(Type.Cancel); }
        }

        public Type ButtonType { get; private set; }

        public string Text { get; private set; }

        public Action Callback { get; private set; }

        public bool AutoClose { get; private set; }
    }
}
