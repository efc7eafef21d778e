/*
 * Shows long text in a scroll view. The text is split at newlines into chunks, and each chunk gets
 * its own TextView copied from a template. OnUpdate fills and enables these views one by one as
 * scrolling brings them near the mask. TextViews are pooled: Clear blanks and disables them, and
 * later text reuses them. Vertical scrolling turns off when the content fits, unless
 * IsAutoScrollDisable is false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jigbox.Components;
using Penguin.Extends;

namespace Penguin.View.Common
{
	public class LongTextScrollView : ViewBase
	{
		[SerializeField] private GameObject textTemplate = null;
		[SerializeField] private RectTransform textParent = null;
		[SerializeField] private RectTransform mask = null;

		[SerializeField] private UnityEngine.UI.ScrollRect scrollRect;

		private int currentIndex;
		private readonly List<string> textList = new List<string>();
		private readonly List<TextView> textViewList = new List<TextView>();
		
		[SerializeField]
		private bool isAutoScrollDisable = true;	// スクロールが不要な時にスクロールを無効にするかどうか
		
		public void SetParentSize()
		{
			var parentRect = (transform.parent as RectTransform).rect;
			(transform as RectTransform).sizeDelta = new Vector2(parentRect.width, parentRect.height);
		}


		public void SetTextString(string text)
		{
			Clear();
			AddTextString(text);
		}

		/// <summary>
		/// A chunk ends at the first newline more than 500 characters past its start, and that
		/// newline is dropped. For newlines at 300 and 700 in 1000 characters, the chunks are
		/// 0..699 and 701..999. A TextView is added only when the chunks outnumber the pool.
		/// </summary>
		public void AddTextString(string text)
		{
			var beginIndex = 0;
			var endIndex = 0;
			while (endIndex != -1)
			{
				endIndex = endIndex + 1 > text.Length ? -1 : text.IndexOf('\n', endIndex + 1);
				if (endIndex == -1)
				{
					textList.Add(text.Substring(beginIndex));
				}
				else if (endIndex - beginIndex > 500)
				{
					textList.Add(text.Substring(beginIndex, endIndex - beginIndex));
					beginIndex = endIndex + 1;
				}

				if (textList.Count > textViewList.Count)
				{
					var obj = GameObject.Instantiate(textTemplate);
					obj.transform.SetParent(textParent, false);
					obj.SetActive(true);

					var txtView = obj.GetComponent<TextView>();
					txtView.enabled = false;

					textViewList.Add(txtView);
				}
			}
			// Layout may not be final yet, so OnUpdate turns scrolling on later if the content
			// grows taller.
			scrollRect.vertical = !IsAutoScrollDisable || (IsAutoScrollDisable && (transform as RectTransform).rect.height < textParent.rect.height);
		}

		/// <summary>
		/// Returns to the top and blanks the views but keeps them in the pool.
		/// </summary>
		public void Clear()
		{
			scrollRect.verticalNormalizedPosition = 1f;
			textList.Clear();
			
			for (var i = 0; i < textViewList.Count; ++i)
			{
				textViewList[i].Text = string.Empty;
				textViewList[i].enabled = false;
			}
			
			currentIndex = 0;
		}
		
		public bool IsAutoScrollDisable
		{
			get
			{
				return isAutoScrollDisable;
			}
			set
			{
				isAutoScrollDisable = value;
			}
		}


		protected override void OnUpdate()
		{
			// Skips views that are already shown. At most one chunk is revealed per frame, once
			// the scroll offset is within one mask height of that view.
			for (var i = currentIndex; i < textViewList.Count && i < textList.Count; ++i)
			{
				if (textViewList[i].enabled == false)
				{
					if (textParent.localPosition.y > Mathf.Abs(textViewList[i].rectTransform.localPosition.y) - mask.rect.height)
					{
						textViewList[i].enabled = true;
						textViewList[i].Text = textList[i];
						currentIndex = i + 1;
					}
					break;
				}
				currentIndex += 1;
			}
			
			if(!scrollRect.vertical)
			{
				scrollRect.vertical = !IsAutoScrollDisable || (IsAutoScrollDisable && (transform as RectTransform).rect.height < textParent.rect.height);
			}
		}
	}
}
