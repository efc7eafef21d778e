/*
 * Confirmation dialog content with Yes and No buttons and a large horizontal layout. It shows the
 * thumbnail of the background that BackgroundChange passes in under BackgroundParamKey. Setup
 * stores that background and OnOpen loads its thumbnail, so Setup must run before OnOpen.
 */
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using UnityEngine;
using DM = Penguin.DM;
using Jackpot;

namespace Penguin.View.Idol
{
	public class BackgroundChangeConfirmDialogItem : CommonDialogItemBase
	{
		public readonly static string BackgroundParamKey = "BackgroundKey";

		[SerializeField]
		AsyncImage background;

		DM.HomeBackgroundDM.HomeBackground selectedBackground;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				return
				CommonDialog.DialogAttribute.YesButton |
				CommonDialog.DialogAttribute.NoButton |
				CommonDialog.DialogAttribute.HorizonLarge;
			}
		}

		public override string Title { get { return DM.LocaleDM.GetText("idol", "ui_View_Idol_BackgroundChangeConfirmDialogItem_1"); } }

		public override void Setup(Jackpot.IMemory parameter)
		{
			base.Setup(parameter);
			selectedBackground = parameter.Get<DM.HomeBackgroundDM.HomeBackground>(BackgroundParamKey);
		}

		public override void OnOpen()
		{
			base.OnOpen();
			background.LoadImage(selectedBackground.ThumbnailAssetPath);
		}
	}
}
