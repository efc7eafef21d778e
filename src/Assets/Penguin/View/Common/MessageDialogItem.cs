/*
 * Shows a title and message in a common dialog and sizes the dialog to the text. CreateParameter
 * packs title, message, custom parameter and attribute into a memory that Setup unpacks, and Setup
 * also picks the width from the horizon-size flags. OnAwake centers the anchors of both nodes and
 * puts the message under the plain node. OnUpdate then matches the dialog's height to the plain
 * node each frame, and once the text is taller than CommonDialog.MaxHeight it moves the message
 * into the scroll view and stops measuring.
 */
using Jigbox.Components;
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Common.Dialog;

namespace Penguin.View.Common
{
	public class MessageDialogItem : CommonDialogItemBase
	{
		[SerializeField]
		private RectTransform scrollNode = null;

		[SerializeField]
		private RectTransform planeNode = null;

		[SerializeField]
		private ScrollRect scrollView = null;

		[SerializeField]
		private TextView message = null;

		private static readonly string TitleKey           = "TitleKey";
		private static readonly string MessageKey         = "MessageKey";
		private static readonly string DialogAttributeKey = "DialogAttributeKey";
		private static readonly string CustomParameterKey = "CustomParameterKey";

		CommonDialog.DialogAttribute attribute;
		RectTransform rectTransform;

		string title;

		public override CommonDialog.DialogAttribute Attribute
		{
			get { return this.attribute; }
		}

		public override string Title
		{
			get { return this.title; }
		}

		public static Jackpot.IMemory CreateParameter(string title, string message, CommonDialog.DialogAttribute attribute = CommonDialog.DialogAttribute.YesButton)
		{
			// Passes the default value of CustomDialogParameter when the caller gives none.
			return CreateParameter(title, message, default(CustomDialogParameter), attribute);
		}

		public static Jackpot.IMemory CreateParameter(string title, string message, CustomDialogParameter customParameter ,CommonDialog.DialogAttribute attribute = CommonDialog.DialogAttribute.YesButton)
		{
			var memory = new Jackpot.Memory();
			memory.Set(TitleKey, title);
			memory.Set(MessageKey, message);
			memory.Set(CustomParameterKey, customParameter);
			memory.Set(DialogAttributeKey, attribute);
			return memory;
		}

		public override void Setup(Jackpot.IMemory parameter)
		{
			// Uses rectTransform, which is only assigned in OnAwake, so OnAwake has to run before
			// Setup.
			this.message.Text       = parameter.Get<string>(MessageKey);
			this.title              = parameter.Get<string>(TitleKey);
			this.CustomParameter    = parameter.Get<CustomDialogParameter>(CustomParameterKey);
			this.attribute          = parameter.Get<CommonDialog.DialogAttribute>(DialogAttributeKey);

			// The first true flag wins in the order Large, ExLarge, Medium, and Small is the
			// fallback; height starts at 0 and is set later by OnUpdate.
			if (IsHorizonLarge)
			{
				rectTransform.sizeDelta = new Vector2(CommonDialog.LargeWidth, 0f);
			}
			else if (IsHorizonExLarge)
			{
				rectTransform.sizeDelta = new Vector2(CommonDialog.ExLargeWidth, 0f);
			}
			else if (IsHorizonMedium)
			{
				rectTransform.sizeDelta = new Vector2(CommonDialog.MediumWidth, 0f);
			}
			else
			{
				rectTransform.sizeDelta = new Vector2(CommonDialog.SmallWidth, 0f);
			}
		}

		protected override void OnUpdate()
		{
			// An active scroll node means the switch to scrolling is done, so measuring stops for
			// good.
			if (scrollNode.gameObject.activeInHierarchy) {				
				return;
			}

			// Text taller than MaxHeight moves into the scroll content, the nodes swap, the view
			// scrolls to the top (normalized position 1), and the height is capped at MaxHeight.
			if (planeNode.rect.height > CommonDialog.MaxHeight)
			{
				message.transform.SetParent(scrollView.content, false);
				scrollNode.gameObject.SetActive(true);
				planeNode.gameObject.SetActive(false);
				scrollView.verticalNormalizedPosition = 1f;
				rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, CommonDialog.MaxHeight);
			}
			else if (System.Math.Abs(rectTransform.sizeDelta.y - planeNode.rect.height) >= 1f)
			{
				rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, planeNode.rect.height);
			}

		}

		protected override void OnAwake()
		{
			// The as-cast gives null if this object has no RectTransform.
			this.rectTransform = this.transform as RectTransform;

			// 高さ計測処理をしやすくするために、一時的にアンカーを座標中心に設定する
			this.scrollNode.anchorMin = new Vector2(0f, 0.5f);
			this.scrollNode.anchorMax = new Vector2(1f, 0.5f);
			this.scrollNode.localPosition = Vector3.zero;

			this.planeNode.anchorMin = new Vector2(0f, 0.5f);
			this.planeNode.anchorMax = new Vector2(1f, 0.5f);
			this.planeNode.localPosition = Vector3.zero;

			// Starts in plain mode, so OnUpdate can measure the text's natural height before it
			// chooses scrolling.
			this.scrollNode.gameObject.SetActive(false);
			this.planeNode.gameObject.SetActive(true);
			this.message.transform.SetParent(this.planeNode, false);
		}
	}
}
