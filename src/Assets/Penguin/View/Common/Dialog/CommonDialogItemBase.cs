/*
 * Abstract base for the content of a common dialog. A CommonDialog attaches itself through
 * SetDialog, after which the button handlers and helpers can reach it. Each button text and sound
 * getter returns the value from CustomParameter when it is set, and otherwise the shared default
 * from DialogDM. The Has and Is flags are all read from the Attribute bit mask. Each button
 * handler closes the dialog first and then reports the pressed ButtonType and Parameter to the
 * dialog's Callback.
 */
using System;
using System.Runtime.InteropServices;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;

namespace Penguin.View.Common.Dialog
{
    public abstract class CommonDialogItemBase : ViewBase
    {
        #region define

        /// <summary>
        /// Per-dialog overrides for button labels and sounds; a member left null makes the matching
        /// getter below fall back to its DialogDM default, so the default struct value means all
        /// defaults.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CustomDialogParameter
        {
            public string YesButtonText { get; set; }
            public SoundCueInfo YesButtonSE { get; set; }
            public string NoButtonText { get; set; }
            public SoundCueInfo NoButtonSE { get; set; }
            public SoundCueInfo CloseButtonSE { get; set; }
            public string CustomButtonText { get; set; }
            public SoundCueInfo CustomButtonSE { get; set; }
            public string WhiteCustomButtonText { get; set; }
            public SoundCueInfo OnOpenSE { get; set; }
            public SoundCueInfo OnCloseSE { get; set; }
        }

        #endregion

        #region field

        /// <summary>
        /// Backing field for PriorityBackKeyCallback; only subclasses can assign it.
        /// </summary>
        private Action priorityBackKeyCallback;

        #endregion

        #region property

        /// <summary>
        /// Bit flags for buttons, frame and width; the base returns None, so every Has and Is
        /// property below is false unless a subclass overrides this.
        /// </summary>
        public virtual CommonDialog.DialogAttribute Attribute { get { return CommonDialog.DialogAttribute.None; } }
        public IMemory Parameter { get; protected set; }
        public virtual string Title { get { return string.Empty; } }
        /// <summary>
        /// For example, with YesButtonText left null the label comes from
        /// DialogDM.GetCommonYesButtonText(); with "OK" set, "OK" is returned.
        /// </summary>
        public virtual string YesButtonText { get { return CustomParameter.YesButtonText ?? DialogDM.GetCommonYesButtonText(); } }
        public virtual string NoButtonText { get { return CustomParameter.NoButtonText ?? DialogDM.GetCommonNoButtonText(); } }
        public virtual string CustomButtonText { get { return CustomParameter.CustomButtonText ?? DialogDM.GetCommonCustomButtonText(); } }
        public virtual string WhiteCustomButtonText { get { return CustomParameter.WhiteCustomButtonText ?? DialogDM.GetCommonWhiteCustomButtonText(); } }
        public virtual SoundCueInfo OnOpenSE { get { return CustomParameter.OnOpenSE ?? DialogDM.OpenSE; } }
        public virtual SoundCueInfo OnCloseSE { get { return CustomParameter.OnCloseSE ?? DialogDM.CloseSE; } }
        public virtual SoundCueInfo YesButtonSE { get { return CustomParameter.YesButtonSE ?? DialogDM.YesButtonSE; } }
        public virtual SoundCueInfo NoButtonSE { get { return CustomParameter.NoButtonSE ?? DialogDM.NoButtonSE; } }
        public virtual SoundCueInfo CloseButtonSE { get { return CustomParameter.CloseButtonSE ?? DialogDM.CloseButtonSE; } }
        /// <summary>
        /// Unlike the other sound getters this has no DialogDM fallback, so it is null unless
        /// CustomParameter sets it.
        /// </summary>
        public virtual SoundCueInfo CustomButtonSE { get { return CustomParameter.CustomButtonSE; } }

        /// <summary>
        /// Each flag test masks Attribute and compares to the flag, so it is true only when every
        /// bit of that flag is set.
        /// </summary>
        public bool HasYesButton { get { return (Attribute & CommonDialog.DialogAttribute.YesButton) == CommonDialog.DialogAttribute.YesButton; } }
        public bool HasNoButton { get { return (Attribute & CommonDialog.DialogAttribute.NoButton) == CommonDialog.DialogAttribute.NoButton; } }
        public bool HasCustomButton { get { return (Attribute & CommonDialog.DialogAttribute.CustomButton) == CommonDialog.DialogAttribute.CustomButton; } }
        public bool HasWhiteCustomButton { get { return (Attribute & CommonDialog.DialogAttribute.WhiteCustomButton) == CommonDialog.DialogAttribute.WhiteCustomButton; } }
        public bool HasCloseButton { get { return (Attribute & CommonDialog.DialogAttribute.CloseButton) == CommonDialog.DialogAttribute.CloseButton; } }
        public bool IsYellowFrame { get { return (Attribute & CommonDialog.DialogAttribute.YellowFrame) == CommonDialog.DialogAttribute.YellowFrame; } }
        public bool IsWhiteFrame { get { return (Attribute & CommonDialog.DialogAttribute.WhiteFrame) == CommonDialog.DialogAttribute.WhiteFrame; } }
        public bool IsButtonRenderingBeforeItem { get { return (Attribute & CommonDialog.DialogAttribute.ButtonRenderingBeforeItem) == CommonDialog.DialogAttribute.ButtonRenderingBeforeItem; } }
        public bool IsHorizonExLarge { get { return (Attribute & CommonDialog.DialogAttribute.HorizonExLarge) == CommonDialog.DialogAttribute.HorizonExLarge; } }
        public bool IsHorizonLarge { get { return (Attribute & CommonDialog.DialogAttribute.HorizonLarge) == CommonDialog.DialogAttribute.HorizonLarge; } }
        public bool IsHorizonMedium { get { return (Attribute & CommonDialog.DialogAttribute.HorizonMedium) == CommonDialog.DialogAttribute.HorizonMedium; } }

        /// <summary>
        /// Null until SetDialog runs; the button handlers, RebuildCommonParts and Close all
        /// dereference it.
        /// </summary>
        protected CommonDialog DialogBase { get; private set; }
        /// <summary>
        /// Because this is a struct property, a member cannot be assigned through it directly; a
        /// subclass must build a whole CustomDialogParameter and assign it.
        /// </summary>
        protected CustomDialogParameter CustomParameter { get; set; }

        public Action PriorityBackKeyCallback
        {
            get { return priorityBackKeyCallback; }
            protected set { priorityBackKeyCallback = value; }
        }

        #endregion

        #region public

        /// <summary>
        /// CommonDialogクラスからのみ呼ばれるので外部から呼ばないでください。
        /// </summary>
        public void SetDialog(CommonDialog dialogBase)
        {
            DialogBase = dialogBase;
        }

        /// <summary>
        /// Dialogで使用するDataManagerをロードする。
        /// </summary>
        public virtual ICompleter LoadDM()
        {
            // The base has nothing to load and returns null; subclasses override this to return
            // their own completer.
            return null;
        }

        /// <summary>
        /// Dialogで使用するAssetをロードする。
        /// </summary>
        public virtual IAsyncOperation LoadAssets()
        {
            // Returns null in the base; subclasses that need assets override it.
            return null;
        }

        /// <summary>
        /// The base ignores the argument and does not store it in Parameter, so a subclass that
        /// wants Parameter passed to the button callback must assign it here.
        /// </summary>
        public virtual void Setup(IMemory parameter)
        {
        }

        public virtual void OnReactive()
        {
        }

        public virtual void OnOpen()
        {
        }

        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Closes before invoking the callback, so the callback runs with the dialog already
        /// closing; the other button handlers keep the same order and differ only in the ButtonType
        /// they pass.
        /// </summary>
        public virtual void OnYes()
        {
            DialogBase.Close();
            DialogBase.Callback.NullSafeInvoke(CommonDialog.ButtonType.Yes, Parameter);
        }

        public virtual void OnNo()
        {
            DialogBase.Close();
            DialogBase.Callback.NullSafeInvoke(CommonDialog.ButtonType.No, Parameter);
        }

        public virtual void OnCustom()
        {
            DialogBase.Close();
            DialogBase.Callback.NullSafeInvoke(CommonDialog.ButtonType.Custom, Parameter);
        }

        public virtual void OnWhiteCustom()
        {
            DialogBase.Close();
            DialogBase.Callback.NullSafeInvoke(CommonDialog.ButtonType.WhiteCustom, Parameter);
        }

        public virtual void OnCloseButton()
        {
            DialogBase.Close();
            DialogBase.Callback.NullSafeInvoke(CommonDialog.ButtonType.Close, Parameter);
        }

        /// <summary>
        /// Empty hook for subclasses to react when the parent size changes.
        /// </summary>
        public virtual void OnUpdateParentSize()
        {
        }

        #endregion

        #region protected

        /// <summary>
        /// Asks the owning dialog to rebuild its shared parts; valid only after SetDialog.
        /// </summary>
        protected void RebuildCommonParts()
        {
            DialogBase.BuildCommonParts();
        }

        /// <summary>
        /// Closes the dialog without invoking Callback, unlike the button handlers.
        /// </summary>
        protected void Close()
        {
            DialogBase.Close();
        }

        #endregion
    }
}
