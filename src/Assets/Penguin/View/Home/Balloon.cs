/*
 * Shows a speech balloon for the home idol. Setup caches the idol's name. Each change of
 * Live2dVoice makes the balloon visible with that name and HomeLive2DDM's voice message, or an
 * empty text when the new value is empty.
 */
using SelmeVel;
using Jigbox.Components;
using Penguin.DM;
using Penguin.View;
using UnityEngine;


namespace Penguin.View.Home
{
	public class Balloon : ViewBase
	{
		private EntryPoint entryPoint = null;

		[SerializeField]
		private TextView idolName;

		[SerializeField]
		private TextView messageLabel;

		private string idolNameText;
			
		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;

			e.Live2dVoice.Bind((s, evt) => 
				{
					string message = string.IsNullOrEmpty(evt.NewValue) ? string.Empty : HomeLive2DDM.GetVoiceMessage();

					ShowMessage(message);
				});
		}

		public void Setup()
		{
			idolNameText = HomeLive2DDM.GetIdolName();

			idolName.Text = idolNameText;
		}

		/// <summary>
		/// Activates the balloon even when the message is empty.
		/// </summary>
		private void ShowMessage(string message)
		{
			gameObject.SetActive(true);
			idolName.Text = idolNameText;
			messageLabel.Text = message;
		}
	}

}
