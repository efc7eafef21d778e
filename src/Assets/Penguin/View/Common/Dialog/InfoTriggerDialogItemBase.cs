/*
 * Base for the content of an info-trigger dialog, which a subclass tailors by overriding effect
 * positions, button flags, the open sound and the lifecycle hooks. The owning dialog is stored
 * through SetDialogBase, and the three effect objects are public properties for outside code to
 * assign. StartAnimation by default finishes at once, so a subclass without an animation needs no
 * override.
 */
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using System;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
	// <summary>
	// ダイアログアイテムの基底クラス
	// </summary>
	public abstract class InfoTriggerDialogItemBase : ViewBase
    {
		/// <summary>
		/// Null until SetDialogBase is called.
		/// </summary>
		protected InfoTriggerDialog dialogBase;

		protected InfoTriggerDialogItemBase()
		{
			
		}

		public static readonly string InfoParamKey = "InfoParamKey";

		public GameObject MainEffect { get; set; }
		public GameObject UIEffect { get; set; }
		public GameObject AuraEffect { get; set; }

		public virtual string DialogName
		{
			get { return null; }
		}

		public virtual Vector2 AuraEffectLocalPosition
		{
			get { return new Vector2(0f, 1.6f); }
		}

		public virtual Vector2 UIEffectLocalPosition
		{
			// The Vector3 literal is implicitly converted to the Vector2 return type, dropping its
			// zero z.
			get { return new Vector3(0f, 100f); }
		}

		public virtual bool EnableTapScreenButton
		{
			get { return false; }
		}

		public virtual bool EnableTransitionButton
		{
			get { return false; }
		}

		public virtual string TransitionText
		{
			get { return string.Empty; }
		}

		public virtual System.Action OnTransitionClick
		{
			get { return null; }
		}

		public virtual SoundCueInfo OpenSE
		{
			get { return SoundDM.GetCueInfo(SoundEvent.CommonGetContent); }
		}

		public virtual bool IsBackKeyEnabled
		{
			get { return true; }
		}

		public virtual IAsyncOperation LoadAssets()
		{
			return null;
		}

		public void SetDialogBase(InfoTriggerDialog dialogBase)
		{
			this.dialogBase = dialogBase;
		}

		public virtual void Setup(Jackpot.IMemory parameter)
		{

		}

		public virtual void OnCreate()
		{

		}

		public virtual void OnOpen()
		{

		}

		public virtual void OnClose()
		{

		}

		/// <summary>
		/// Wraps an action that immediately invokes the continuation it receives, so the returned
		/// completer finishes as soon as it is started.
		/// </summary>
		public virtual ICompleter StartAnimation()
		{
	        System.Action<System.Action> completeImmediately = delegate(System.Action c) {
	            c.NullSafeInvoke();
	        };
			return new Penguin.AsyncRunner.Completer(completeImmediately);
		}
	}
}
