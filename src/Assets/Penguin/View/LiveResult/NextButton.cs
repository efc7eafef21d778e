/*
 * Shows and hides the button that lets the player move on from the live result screen, and passes
 * its clicks to whatever callbacks are registered. OnAwake wires the button's click to the onClick
 * delegate and hides the object, so it stays hidden until PlayShowAnimation activates it. Both
 * completers finish at once rather than waiting on the animator or the sound.
 */
using System;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LiveResult
{
	public class NextButton : ViewBase, IUIAnimation
	{
		private static readonly float ShowAnimationDuration = 0.15f;
		private static readonly float HideAnimationDuration = 0.15f;
		[SerializeField]
		private SimpleButton button;
		[SerializeField]
		private Image image;
		[SerializeField]
		private Animator tapScreenAnimator;
		/// <summary>
		/// Multicast delegate invoked null-safely, so a click with no callbacks registered does
		/// nothing.
		/// </summary>
		private Action onClick;

		public void AddOnClickCallback(Action callback)
		{
			this.onClick += callback;
		}

		public void SetOnClickCallback(Action callback)
		{
			RemoveAllOnClickCallbacks();
			AddOnClickCallback(callback);
		}

		public void RemoveOnClickCallback(Action callback)
		{
			this.onClick -= callback;
		}

		public void RemoveAllOnClickCallbacks()
		{
			this.onClick = null;
		}

		public ICompleter PlayShowAnimation()
		{
			return new Completer(delegate (Action complete)
			{
				base.gameObject.SetActive(true);
				tapScreenAnimator.SetTrigger("framed");
				SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.LiveResultPlayerShowOkButton));
				complete();
			});
		}

		public ICompleter PlayHideAnimation()
		{
			return new Completer(delegate (Action complete)
			{
				base.gameObject.SetActive(false);
				complete();
			});
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			button.AddEvent(Jigbox.Components.InputEventType.OnClick, delegate
			{
				onClick.NullSafeInvoke();
			});
			base.gameObject.SetActive(false);
		}
	}
}
