/*
 * Carries the settings for an image or movie dialog: asset path, caption, button texts, optional
 * sub-scene target, sprite, looping and title. Null strings passed in become empty, except the
 * title, and only Sprite can change after construction.
 */
using UnityEngine;
namespace Penguin.View
{
	public class ImageDialogRequest
	{
		public ImageDialogRequest(string path, string caption, string yesButtonText, Sprite sprite = null,bool loop = true, string title = "")
		{
			this.AssetPath = path ?? string.Empty;
			this.Caption = caption ?? string.Empty;
			this.IsLoop = loop;
			this.YesButtonText = yesButtonText ?? string.Empty;
			this.Sprite = sprite;
			this.DialogTitle = title;
		}

		/// <summary>
		/// Also sets the No button and the sub-scene to go to, which are left null by the other
		/// constructor.
		/// </summary>
		public ImageDialogRequest(string path, string caption, string yesButtonText, string noButtonText, string toSubSceneName, object toSubSceneParam = null, Sprite sprite = null, bool loop = true, string title = "")
		{
			this.AssetPath = path ?? string.Empty;
			this.Caption = caption ?? string.Empty;
			this.IsLoop = loop;
			this.YesButtonText = yesButtonText ?? string.Empty;
			this.NoButtonText = noButtonText ?? string.Empty;
			this.ToSubSceneName = toSubSceneName ?? string.Empty;
			this.ToSubSceneParam = toSubSceneParam;
			this.Sprite = sprite;
			this.DialogTitle = title;
		}

		public string AssetPath { get; private set; }
		public string Caption { get; private set; }
		public string YesButtonText { get; private set; }
		public string NoButtonText { get; private set; }
		public string ToSubSceneName { get; private set; }
		public object ToSubSceneParam { get; private set; }
		public bool IsMovie
		{
			// Decided by the .usm extension alone; AssetPath is never null because both
			// constructors replace null with an empty string.
			get { return this.AssetPath.EndsWith(".usm"); }
		}
		public bool IsBeginnerMission
		{
			// An empty asset path stands for the beginner-mission case.
			get { return string.IsNullOrEmpty(this.AssetPath); }
		}
		public bool HasTitle
		{
			// DialogTitle is not coalesced, so both null and empty mean there is no title.
			get { return !string.IsNullOrEmpty(DialogTitle); }
		}
		public bool IsLoop { get; private set; }
		public Sprite Sprite { get; set; }

		public string DialogTitle { get; private set; }
	}
}
