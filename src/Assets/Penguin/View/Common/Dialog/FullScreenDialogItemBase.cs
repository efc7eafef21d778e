/*
 * Base for the content of a full-screen dialog, whose virtual properties and hooks a subclass
 * overrides to choose title, background, back button, sounds and what to load, with the load hooks
 * returning null by default. The dialog is attached through SetDialog, and OnBack and
 * RebuildCommonParts both use it, so SetDialog has to run before either. Parameter is only written
 * by subclasses, because the base Setup does nothing with its argument.
 */
using Penguin.DM;
using UnityEngine;
using Penguin.AsyncRunner;
using Penguin.Loader;

namespace Penguin.View.Common.Dialog
{
	// <summary>
	// ダイアログアイテムの基底クラス
	// </summary>
	public abstract class FullScreenDialogItemBase : ViewBase
	{
		public Jackpot.IMemory Parameter { get; protected set; }

		public virtual bool HasTitle
		{
			get { return true; }
		}

		public virtual bool IsSceneTitleStyle
		{
			get { return false; }
		}

		public virtual string Title
		{
			get { return string.Empty; }
		}

		public virtual string Description
		{
			get { return string.Empty; }
		}

		public virtual BackgroundTheme BackgroundTheme
		{
			get { return DialogDM.GetDefaultFullScreenBackgroundTheme(); }
		}

		public virtual bool HasBackButton
		{
			get { return true; }
		}

		public virtual SoundCueInfo OnOpenSE
		{
			get { return DialogDM.OpenSE; }
		}

		public virtual SoundCueInfo OnCloseSE
		{
			get { return DialogDM.CloseSE; }
		}

		public virtual SoundCueInfo OnBackSE
		{
			get { return DialogDM.CloseButtonSE; }
		}

		public virtual SoundCueInfo CustomButtonSE
		{
			get { return null; }
		}

		/// <summary>
		/// Reads false until a subclass assigns it through the protected setter.
		/// </summary>
		public virtual bool BackKeyDisabled
		{
			get;
			protected set;
		}

		protected FullScreenDialog DialogBase { get; private set; }

		protected BackgroundController Background { get; private set; }

		public void SetDialog(FullScreenDialog dialogBase, BackgroundController background)
		{
			DialogBase = dialogBase;
			Background = background;
		}

		public virtual ICompleter LoadDM()
		{
			return null;
		}

		public virtual PackageManager.DownloadPackageOperation DownloadAssets()
		{
			return null;
		}

		public virtual IAsyncOperation LoadAssets()
		{
			return null;
		}

		public virtual void Setup(Jackpot.IMemory parameter)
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
		/// Closes the dialog, then hands Parameter to the dialog's callback, so a subclass that
		/// never sets Parameter in Setup passes null here.
		/// </summary>
		public virtual void OnBack()
		{
			DialogBase.Close();
			DialogBase.Callback.NullSafeInvoke(Parameter);
		}

		protected void RebuildCommonParts()
		{
			DialogBase.BuildCommonParts();
		}

	}
}
