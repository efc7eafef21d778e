/*
 * Confirmation dialog for spending coins, built entirely from the caller's SnsCoinUseInfo. Open
 * copies each field into a Memory under its own key and opens the dialog. Setup keeps that Memory
 * as Parameter and fills the message and the before and after amount texts. The title, frame and
 * button text getters read Parameter lazily, and OnYes runs the optional callback after the base
 * handling.
 */
using System;
using UnityEngine;
using Penguin.View.Common.Dialog;
using Penguin.DM;
using Jackpot;
using UnityEngine.UI;
using Penguin.DM.Dbapi;
using Jigbox.Components;

namespace Penguin.View.Card
{
    public class SnsCointUseDialogItem : CommonDialogItemBase
    {
		static readonly string TitleKey = "TitleKey";
		static readonly string MessageKey = "MessageKey";
		static readonly string ThumbnailKey = "ThumbnailKey";
		static readonly string BeforeTextKey = "BeforeTextKey";
		static readonly string AfterTextKey = "AfterTextKey";
		static readonly string BeforeDetailTextKey = "BeforeDetailTextKey";
		static readonly string AfterDetailTextKey = "AfterDetailTextKey";
		static readonly string OnYesKey = "OnYesKey";
		static readonly string YesTextKey = "YesTextKey";
		static readonly string NoTextKey = "NoTextKey";

		[SerializeField]
		TextView messageText;

		[SerializeField]
		TextView beforeText;
		[SerializeField]
		TextView afterText;

		[SerializeField]
		TextView beforeDetailText;
		[SerializeField]
		TextView afterDetailText;

		public override CommonDialog.DialogAttribute Attribute
		{
			get
			{
				// A missing or empty title adds the WhiteFrame look in place of a titled frame.
				var attribute = CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;

				if (string.IsNullOrEmpty(Parameter.Get<string>(TitleKey)))
				{
					attribute |= CommonDialog.DialogAttribute.WhiteFrame;
				}

				return attribute;
			}
		}

		public override string Title
		{
			get
			{
				string title = Parameter.Get<string>(TitleKey);

				if (string.IsNullOrEmpty(title))
				{
					// Normalizes null to an empty string.
					return string.Empty;
				}

				return title;
			}
		}

		public override string YesButtonText
		{
			get
			{
				var text = Parameter.Get<string>(YesTextKey);

				if (string.IsNullOrEmpty(text))
				{
					// Empty or missing text falls back to the base class's default label;
					// NoButtonText works the same way.
					return base.YesButtonText;
				}

				return text;
			}
		}

		public override string NoButtonText
		{
			get
			{
				var text = Parameter.Get<string>(NoTextKey);

				if (string.IsNullOrEmpty(text))
				{
					return base.NoButtonText;
				}

				return text;
			}
		}

		public static void Open(ContentBoardDM.SnsCoinUseInfo info, Action onYes = null)
		{
			Memory memory = new Memory();
			memory.Set(TitleKey, info.Title);
			memory.Set(MessageKey, info.Message);
			memory.Set(YesTextKey, info.YesText);
			memory.Set(NoTextKey, info.NoText);
			memory.Set(BeforeTextKey, info.BeforeAmount);
			memory.Set(AfterTextKey, info.AfterAmount);
			memory.Set(BeforeDetailTextKey, info.BeforeAmountDetail);
			memory.Set(AfterDetailTextKey, info.AfterAmountDetail);
			// The callback defaults to null when the caller passes none.
			memory.Set(OnYesKey, onYes);

			CommonDialog.Open(AssetPath.SnsCointUseDialogItemPath, memory);
		}

		public override void Setup(IMemory parameter)
		{
			// Parameter must be set before the getters above are read, since every one of them
			// reads from it.
			Parameter = parameter;

			messageText.Text = parameter.Get<string>(MessageKey);

			beforeText.Text = parameter.Get<string>(BeforeTextKey);
			afterText.Text = parameter.Get<string>(AfterTextKey);

			beforeDetailText.Text = parameter.Get<string>(BeforeDetailTextKey);
			afterDetailText.Text = parameter.Get<string>(AfterDetailTextKey);
		}

		public override void OnYes()
		{
			base.OnYes();

			var onYes = Parameter.Get<Action>(OnYesKey);

			onYes.NullSafeInvoke();
		}
	}
}
