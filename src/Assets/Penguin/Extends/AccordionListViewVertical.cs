/*
 * A vertical list view whose parent cells can each open to show a run of child cells, with opening
 * and closing animated through a per-parent "child space" value kept in the model. SwitchVisible
 * stores a start and target space for each affected parent, then a tween (or one direct call)
 * drives OnUpdateAccordion. That method blends the spaces, lays out every pooled cell again,
 * resizes the content and scrolls toward the toggled cell. Each LateUpdate hands the scroll
 * position to the model, which recycles parent and child cells through UpdateCell and
 * UpdateChildCell. Set VirtualCellCount before SwitchVisible, because its setter sizes the arrays
 * that SwitchVisible indexes.
 */
using UnityEngine;
using System;
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Jigbox.Tween;

namespace Penguin.Extends
{
	public class AccordionListViewVertical : ListViewBase
	{
		/// <summary>
		/// When true, SwitchVisible gives every parent a target, and every parent except the
		/// toggled one targets 0, so at most one stays open.
		/// </summary>
		[HideInInspector, SerializeField]
		private bool isSingle;
		
		[SerializeField, HideInInspector]
		private AccordionListModelVertical model = new AccordionListModelVertical();

		private InstanceProvider<GameObject> childCellProvider;
		[HideInInspector, SerializeField]
		private Padding accordionPadding = Padding.zero;
		[HideInInspector, SerializeField]
		private float accordionCellSize = ListModelBase.DefaultCellSize;
		[HideInInspector, SerializeField]
		private Vector2 accordionCellPivot = ListModelBase.DefaultCellPivot;
		[HideInInspector, SerializeField]
		private float accordionSpacing = ListModelBase.DefaultSpacing;
		[SerializeField, HideInInspector]
		private DelegatableList onUpdateChildCellDelegates = new DelegatableList();

		private TweenSingle tween = new TweenSingle();
		/// <summary>
		/// Per parent cell, x is the child space at the start of an animation and y is its target;
		/// the array is reallocated whenever VirtualCellCount is set.
		/// </summary>
		private Vector2[] animationParameters = new Vector2[0];

		private static readonly Vector2 CellAnchorMin = new Vector2(0f, 1f);
		private static readonly Vector2 CellAnchorMax = new Vector2(1f, 1f);
		

		public virtual InstanceProvider<GameObject> ChildCellProvider {
			get {
				childCellProvider = childCellProvider ?? new InstanceProvider<GameObject>();
				return childCellProvider;
			}
			set {
				childCellProvider = value;
			}
		}

		public DelegatableList OnUpdateChildCellDelegates {
			get {
				return onUpdateChildCellDelegates;
			}
		}

		public override float ScrollRate {
			get {
				// Example: pivot.y 1, localPosition.y 300 and height 1200 give 0.25; with pivot.y
				// 0 the rate is always 0.
				float value = Content.localPosition.y * Content.pivot.y;
				float size = Content.rect.height;
				return Mathf.Clamp01(value / size);
			}
		}

		public override Vector2 ScrollOriginPoint {
			get {
				var parent = Content.parent as RectTransform;
				var pivoted = Content.rect.width * Content.pivot.x - parent.rect.width * parent.pivot.x;
				var deltaPivoted = Content.rect.height * (1f - Content.pivot.y) - parent.rect.height * (1f - parent.pivot.y);
				return new Vector2(pivoted, -deltaPivoted);
			}
		}

		public override int VirtualCellCount {
			get {
				return base.VirtualCellCount;
			}
			set {
				base.VirtualCellCount = value;
				// Scrolling is enabled only when the content, including open child space, is
				// taller than the viewport.
				ScrollRect.vertical = 0f < ContentFitSizeDelta.y;
				// New zeroed arrays leave every parent collapsed after the count changes.
				model.ChildSpace = new float[value];
				animationParameters = new Vector2[value];
			}
		}

		public int[] VirtualChildCellCount {
			get {
				return model.VirtualChildCellCount;
			}
			set {
				model.VirtualChildCellCount = value;
			}
		}

		public override Vector2 ContentFitSizeDelta {
			get {
				Vector2 viewportSize = Viewport.rect.size;
				// Open child space is added to the model's preferred size, so expanding grows the
				// scroll range; e.g. 800 + 200 with a 600 viewport gives a delta of 400.
				float pseudoContentSize = Model.ContentPreferredSize + model.TotalVisibleChildSpace;
				float valid = Math.Max(0f, pseudoContentSize - viewportSize.y);
				return new Vector2(0f, valid);
			}
		}

		public override Vector2 ScrollPosition {
			get {
				// The total open child space is added downward to the base position before the
				// model uses it to pick visible cells.
				return base.ScrollPosition + Vector2.down * model.TotalVisibleChildSpace;
			}
		}

		protected override IListLayout Model {
			get {
				return model;
			}
		}

		public void SwitchVisible(int index, bool isAnimation = true)
		{
			for(var i = 0; i < VirtualCellCount; i++) {
				if(isSingle || i == index) {
					animationParameters[i].x = model.ChildSpace[i];
					// The toggled parent targets its full child space if it is currently closed
					// (space <= 0) and 0 if open; other parents reached through isSingle target 0.
					animationParameters[i].y = (index == i && model.ChildSpace[index] <= 0f) ? ChildSpace(index) : 0f;
				}
			}
			// The scroll position is captured before animating so OnUpdateAccordion can blend from
			// it toward the toggled cell.
			var startY = Content.localPosition.y;
			if(isAnimation) {
				// The running tween is killed so two tweens never write ChildSpace at once.
				tween.Kill();
				tween = new TweenSingle();
				
				// The tween value runs 0 to 1 over 0.2 seconds and is used directly as the blend
				// factor.
				tween.Begin = 0f;
				tween.Final = 1f;
				tween.Duration = 0.2f;
				tween.OnUpdate((c) => {
					OnUpdateAccordion(c.Value, index, startY);
				});
				tween.Start();
			} else {
				// Without animation, factor 1 applies the final layout in a single step.
				OnUpdateAccordion(1f, index, startY);
			}
		}

		public override void BatchSerializeField()
		{
			// Child layout settings are pushed into the model before the base batch so later
			// counts and positions use them.
			model.ChildPadding = accordionPadding;
			model.ChildCellSize = accordionCellSize;
			model.ChildCellPivot = accordionCellPivot;
			model.ChildSpacing = accordionSpacing;

			base.BatchSerializeField();
		}
		
		public override void RefreshAllCells(bool hasPrefabChanged = false)
		{
			RefreshAllCells(cellProvider.Generate, childCellProvider.Generate, hasPrefabChanged);
		}

		public override void FillCells()
		{
			FillCells(cellProvider.Generate, childCellProvider.Generate);
		}
		
		public virtual void RelayoutAllCells()
		{
			// Layout is skipped while the viewport size is still negative.
			if(Model.ViewportSize.x < 0f || Model.ViewportSize.y < 0f) {
				return;
			}
			foreach(var cell in Model.ManagedCells) {
				UpdateCellTransform(cell);
			}
			foreach(var childCell in model.ManagedChildCells) {
				UpdateChildCellTransform(childCell);
			}
		}

		public override void JumpByIndex(int index)
		{
			var cellPosition = Model.CellPosition(index);
			ScrollRect.StopMovement();

			// Model positions are measured from the content top; subtracting CellSize * pivot.y
			// moves from the cell's pivot to its edge.
			cellPosition -= CellSize * CellPivot.y;
			var max = Content.rect.height * (1f - Content.pivot.y) - Viewport.rect.height * (1f - Content.pivot.y);
			var min = Content.rect.height * Content.pivot.y - Viewport.rect.height * Content.pivot.y;
			// With pivot.y 1, max is 0 and min is content height minus viewport height; e.g. 1000
			// and 400 bound the position to 0..600.
			var contentPosition = new Vector2(ScrollOriginPoint.x, Mathf.Clamp(cellPosition, max, min));
			Content.localPosition = contentPosition;
		}

		public override float RateByIndex(int index)
		{
			var cellPosition = Model.CellPosition(index);
			return cellPosition / Content.rect.height;
		}
		
		public override int CellIndex(Vector2 position)
		{
			var span = Content.rect.height * Content.pivot.y;
			return Model.CellIndex(-position.y + span);
		}

		public override Vector2 CellPosition(int index)
		{
			var span = Content.rect.height * (1f - Content.pivot.y);
			var position = Model.CellPosition(index);
			var extraSpan = (Padding.Left - Padding.Right) * CellPivot.x;
			return new Vector2(extraSpan, -position + span);
		}

		public override void JumpByRate(float rate)
		{
			if(Content.rect.height <= Viewport.rect.height) {
				return;
			}

			ScrollRect.StopMovement();
			var size = Content.rect.height;
			var pivot = Content.pivot.y;
			var viewportHeight = Viewport.rect.height;
			// The rate picks a content point and the half-viewport offset centres it; e.g. size
			// 2000, rate 0.5, viewport 400 gives 800.
			var value = size * Mathf.Clamp01(rate) - viewportHeight * 0.5f;
			var max = size * (1f - pivot) - viewportHeight * (1f - pivot);
			var min = size * pivot - viewportHeight * pivot;
			var contentPosition = new Vector2(ScrollOriginPoint.x, Mathf.Clamp(value, max, min));
			Content.localPosition = contentPosition;
		}

		public override bool CatchUpExistCells(Action<GameObject> errorCallback = null)
		{
			return false;
		}
		
		protected override void UpdateCellTransform(IndexedRectTransform cell)
		{
			var position = CellPosition(cell.Index);
			// With stretch anchors, the negative width trims the horizontal padding from the
			// content width.
			var delta = new Vector2(-(Padding.Left + Padding.Right), CellSize);
			cell.SetCellTransform(position, delta, CellPivot, CellAnchorMin, CellAnchorMax);
		}

		protected override void LateUpdate()
		{
			model.SyncScrollPosition(ScrollPosition, UpdateCell, UpdateChildCell);
		}

		private void OnUpdateAccordion(float value, int index, float startY)
		{
			for(var i = 0; i < VirtualCellCount; i++) {
				// All parents are blended, not just the toggled one.
				model.ChildSpace[i] = Mathf.Lerp(animationParameters[i].x, animationParameters[i].y, value);
			}
			RelayoutAllCells();

			// The content is resized first so the clamp bounds below use the new height.
			Content.sizeDelta = ContentFitSizeDelta;
			var cellPosition = Model.CellPosition(index);
			ScrollRect.StopMovement();

			// Unlike JumpByIndex, Padding.Top is also subtracted here.
			cellPosition -= CellSize * CellPivot.y + Padding.Top;
			cellPosition = Mathf.Lerp(startY, cellPosition, value);
			var max = Content.rect.height * (1f - Content.pivot.y) - Viewport.rect.height * (1f - Content.pivot.y);
			var min = Content.rect.height * Content.pivot.y - Viewport.rect.height * Content.pivot.y;
			var contentPosition = new Vector2(ScrollOriginPoint.x, Mathf.Clamp(cellPosition, max, min));
			Content.localPosition = contentPosition;
			ScrollRect.vertical = 0f < ContentFitSizeDelta.y;
		}

		private void UpdateChildCell(ChildIndexedRectTransform cell, int index, int childIndex)
		{
			// Pooled child slots beyond this parent's child count are deactivated instead of
			// destroyed.
			var isVisible = childIndex < model.VirtualChildCellCount[index];
			cell.Index = index;
			cell.ChildIndex = childIndex;
			UpdateChildCellTransform(cell);

			var target = cell.RectTransform.gameObject;
			target.SetActive(isVisible);
			if(isVisible && OnUpdateChildCellDelegates.Count > 0) {
				OnUpdateChildCellDelegates.Execute(target, index, childIndex);
			}
		}

		private void RefreshAllCells(Func<GameObject> cellProvider, Func<GameObject> childCellProvider, bool hasPrefabChanged = false)
		{
			if(hasPrefabChanged) {
				// A prefab change clears every cell so FillCells creates instances from the new
				// source.
				ClearAllCells();
			}
			MoveToOriginPoint();
			FillCells(cellProvider, childCellProvider);
			RemoveRedundantCells();
			RelayoutAllCells();
			foreach(var cell in Model.ManagedCells) {
				UpdateCell(cell, cell.Index);
			}
			foreach(var cell in model.ManagedChildCells) {
				UpdateChildCell(cell, cell.Index, cell.ChildIndex);
			}
		}

		private void RefreshAllCells(GameObject cellPrefab, GameObject childCellPrefab, bool hasPrefabChanged = false)
		{
			RefreshAllCells(() => GameObject.Instantiate(cellPrefab), () => GameObject.Instantiate(childCellPrefab), hasPrefabChanged);
		}

		private void FillCells(Func<GameObject> generator, Func<GameObject> childGenerator)
		{
			BatchSerializeField();
			int currentChildCellCount = model.ManagedChildCells.Count;
			int visibleChildCellCount = model.VisibleChildCellCount(true);
			// Only the shortfall is created; existing child cells are kept and get their real
			// indices later in UpdateChildCell.
			for(int i = currentChildCellCount; i < visibleChildCellCount; i++) {
				var item = childGenerator();
				var t = item.transform as RectTransform;
				t.SetParent(Content, false);
				model.ManagedChildCells.Add(new ChildIndexedRectTransform(0, 0, t));
			}

			int currentCellCount = Model.ManagedCells.Count;
			int visibleCellCount = Model.VisibleCellCount(true);
			for(int i = currentCellCount; i < visibleCellCount; i++) {
				AddCellItem(generator());
			}
		}

		private void FillCells(GameObject cellPrefab, GameObject childCellPrefab)
		{
			FillCells(() => GameObject.Instantiate(cellPrefab), () => GameObject.Instantiate(childCellPrefab));
		}

		private float ChildSpace(int index)
		{
			// Example: 3 children of size 50, spacing 10, padding 5 top and bottom, parent spacing
			// 10 gives 150 + 20 + 10 - 10 = 170.
			var childSpace = model.VirtualChildCellCount[index] * model.ChildCellSize + (model.VirtualChildCellCount[index] - 1) * model.ChildSpacing + model.ChildPadding.Top + model.ChildPadding.Bottom - model.Spacing;
			return childSpace;
		}
		
		
		private Vector2 ChildCellPosition(int index, int childIndex)
		{
			var span = Content.rect.height * (1f - Content.pivot.y);
			var position = model.ChildCellPosition(index, childIndex);
			// Child cells are offset with the accordion padding and pivot, not the parent cell's.
			var extraSpan = (accordionPadding.Left - accordionPadding.Right) * accordionCellPivot.x;
			return new Vector2(extraSpan, -position + span);
		}

		private void UpdateChildCellTransform(ChildIndexedRectTransform cell)
		{
			// Children have zero height while their parent is closed; any positive space, even
			// mid-animation, gives them full accordionCellSize.
			var height = accordionCellSize * ((model.ChildSpace[cell.Index] > 0f) ? 1f : 0f);
			var position = ChildCellPosition(cell.Index, cell.ChildIndex);
			var delta = new Vector2(-(accordionPadding.Left + accordionPadding.Right), height);
			cell.SetCellTransform(position, delta, accordionCellPivot, CellAnchorMin, CellAnchorMax);
		}
	}

}
