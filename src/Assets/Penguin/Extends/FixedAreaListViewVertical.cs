/*
 * List view that keeps an optional header above the cells and an optional footer below them. Each
 * one's height plus its extra offset space is fed into a FixedAreaListModelVertical as
 * HeaderOffset or FooterOffset. Awake pushes the serialized settings into the model before placing
 * the header and footer. Update re-syncs the offsets every frame and calls Refresh when one has
 * changed. Cell and scroll positions are shifted down by the header spacing.
 */
using UnityEngine;
using System;
using Jigbox.Components;

namespace Penguin.Extends
{
	public class FixedAreaListViewVertical : ListViewVertical
	{
		[HideInInspector, SerializeField]
		private RectTransform header;
		[HideInInspector, SerializeField]
		private RectTransform footer;
		
		[HideInInspector, SerializeField]
		private float headerOffsetSpace;
		[HideInInspector, SerializeField]
		private float footerOffsetSpace;
		
		[SerializeField, HideInInspector]
		private FixedAreaListModelVertical model = new FixedAreaListModelVertical();

		[HideInInspector, SerializeField]
		private bool isHeaderEnabled = true;
		[HideInInspector, SerializeField]
		private bool isFooterEnabled = true;

		public bool IsHeaderEnabled {
			get {
				return isHeaderEnabled;
			}
			set {
				isHeaderEnabled = value;
				// Enabling repositions the header and restores its offset; disabling hides it and
				// sets the offset to zero.
				if (header != null) {
					header.gameObject.SetActive(isHeaderEnabled);
					if(isHeaderEnabled) {
						SetupHeader();
					} else {
						model.HeaderOffset = 0;
					}
				}
			}
		}
		
		public bool IsFooterEnabled {
			get {
				return isFooterEnabled;
			}
			set {
				isFooterEnabled = value;
				if (footer != null) {
					footer.gameObject.SetActive(isFooterEnabled);
					if(isFooterEnabled) {
						SetupFooter();
					} else {
						model.FooterOffset = 0;
					}
				}
			}
		}
		
		public override Vector2 ContentFitSizeDelta {
			get {
				Vector2 viewportSize = Viewport.rect.size;
				float pseudoContentSize = Model.ContentPreferredSize;
				// This is only the height beyond the viewport: a preferred size of 1200 in an 800
				// viewport gives a sizeDelta of (0, 400).
				float valid = pseudoContentSize - viewportSize.y;
				return new Vector2(0f, valid);
			}
		}
		
		public override Vector2 ScrollPosition {
			get {
				return base.ScrollPosition + Vector2.down * HeaderSpacing;
			}
		}

		protected override IListLayout Model {
			get {
				return model;
			}
		}

		protected virtual float HeaderSpacing {
			get {
				// This is 0 when there is no header or it is disabled, and Update keeps
				// model.HeaderOffset equal to this value.
				return (header != null && IsHeaderEnabled) ? header.sizeDelta.y + headerOffsetSpace : 0f;
			}
		}

		protected virtual float FooterSpacing {
			get {
				return (footer != null && IsFooterEnabled) ? footer.sizeDelta.y + footerOffsetSpace : 0f;
			}
		}

		public override Vector2 CellPosition(int index)
		{
			return base.CellPosition(index) + Vector2.down * HeaderSpacing;
		}
		
		public override bool CatchUpExistCells(Action<GameObject> errorCallback)
		{
			return false;
		}

		public override void BatchSerializeField()
		{
			// The serialized values must reach the model before Content is sized, because
			// ContentFitSizeDelta reads Model.ContentPreferredSize.
			Model.CellSize = cellSize;
			Model.CellPivot = cellPivot;
			Model.Spacing = spacing;
			Model.Padding = padding;
			Model.ViewportSize = Viewport.rect.size;
			Content.sizeDelta = ContentFitSizeDelta;
			MoveToOriginPoint();
		}
		
		private void Awake()
		{
			BatchSerializeField();
			SetupHeader();
			SetupFooter();
		}
		
		private void Update()
		{
			var isRefresh = false;
			if (header != null && isHeaderEnabled && model.HeaderOffset != HeaderSpacing) {
				model.HeaderOffset = HeaderSpacing;
				isRefresh = true;
			}
			
			if (footer != null && isFooterEnabled && model.FooterOffset != FooterSpacing) {
				model.FooterOffset = FooterSpacing;
				isRefresh = true;
			}
			if (isRefresh) {
				Refresh();
			}
		}
		
		private void SetupHeader()
		{
			if (header != null) {
				header.anchorMin = new Vector2(0.5f, 1f);
				header.anchorMax = new Vector2(0.5f, 1f);
				header.pivot = new Vector2(0.5f, 1f);
				header.localPosition = new Vector3(0f, -Padding.Top, 0f);
				model.HeaderOffset = HeaderSpacing;
			}
		}
		
		private void SetupFooter()
		{
			if (footer != null) {
				footer.anchorMin = new Vector2(0.5f, 0f);
				footer.anchorMax = new Vector2(0.5f, 0f);
				footer.pivot = new Vector2(0.5f, 0f);
				// This depends on the content's current height, so it must run after
				// BatchSerializeField has sized Content, which is the order Awake uses.
				footer.localPosition = new Vector3(0f, -Content.rect.height + Padding.Bottom, 0f);
				model.FooterOffset = FooterSpacing;
			}
		}
	}
}
