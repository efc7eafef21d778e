/*
 * Vertical list layout in which one selected cell is enlarged. Cells near the selected position
 * are eased aside, and cells past it are pushed down by the selected cell's extra height.
 * SyncScrollPosition stores the scroll offset that CellPosition and SelectedCellPosition read. It
 * then reassigns cells that left the visible range to newly visible indices and reports the
 * selected index for ManagedSelectedCell.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jigbox;
using Jigbox.Components;

namespace Penguin.Extends
{
	[Serializable]
	public class MusicListModelVertical : ListModelVertical
	{
		public IndexedRectTransform ManagedSelectedCell;
		private float offcetPosition = 0f;

		public Padding SelectedCellPadding {
			get;
			set;
		}

		public float SelectedCellSize {
			get;
			set;
		}

		public Vector2 SelectedCellPivot {
			get;
			set;
		}

		public float SelectedPosition {
			get;
			set;
		}

		public int SelectedIndex {
			get;
			private set;
		}
		
		public override float ContentPreferredSize {
			get {
				// Only the steps between cells are counted, plus one viewport height. With 0 or 1
				// cell the content is exactly one viewport tall. For example, 5 cells of 100 with
				// spacing 10 and no padding give 440 plus the viewport height.
				var count = Math.Max(0, VirtualCellCount - 1);
				if(count == 0) {
					return ViewportSize.y;
				}

				return (Padding.Top + Padding.Bottom + (CellSize + Spacing) * count) + ViewportSize.y;
			}
		}

		public override int CellIndex(float span) {
			span -= SelectedPosition;
			// Every span before the end of the first cell's step, including a negative one, maps
			// to index 0.
			if(span < Padding.Top + CellSize + Spacing) {
				return 0;
			}
			return (int)Math.Floor((span - Padding.Top) / (CellSize + Spacing));
		}

		public override float CellPosition(int index)
		{
			return CellPosition(index, true);
		}

		public float FixedSelectedPosition()
		{
			var pos = Padding.Top + (CellSize + Spacing) * SelectedIndex;
			return pos;
		}

		public float FixedSelectedPositionByIndex(int index)
		{
			var pos = Padding.Top + (CellSize + Spacing) * index;
			return pos;
		}

		public float SelectedCellPosition()
		{
			return SelectedCellPadding.Top + (SelectedCellSize * 0.5f) + offcetPosition + SelectedPosition;
		}

		public float SelectedCellScale()
		{
			var pos = SelectedCellPosition();
			var cellPos = CellPosition(SelectedIndex, false);
			var span = Mathf.Abs(pos - cellPos);
			// Scale drops by 0.4 for each SelectedCellSize * pivot.y of distance from the selected
			// position. A distance of half that amount gives 0.8, and the result is kept between 0
			// and 1.
			var scale = 1 - Mathf.Clamp01((span / (SelectedCellSize * SelectedCellPivot.y) * 0.4f));
			return scale;
		}

		public void SyncScrollPosition(Vector2 position, Action<IndexedRectTransform, int> callback, Action<IndexedRectTransform, int> selectedCallback)
		{
			offcetPosition = position.y;
			var firstIndex = CellIndex(position);
			var lastIndex = firstIndex + VisibleCellCount(true) - 1;

			var retainer = new Queue<IndexedRectTransform>();
			var existed = new List<IndexedRectTransform>();
			foreach(var cell in ManagedCells) {
				int index = cell.Index;
				if(index < firstIndex || lastIndex < index) {
					retainer.Enqueue(cell);
				} else {
					existed.Add(cell);
				}
			}

			// Recycled cells go only to indices that no existing cell already shows. Cells still
			// queued when the range ends are not passed to the callback.
			for(int index = firstIndex; retainer.Count > 0 && index <= lastIndex; index++) {
				if(existed.Any(x => x.Index == index)) {
					continue;
				} else {
					var retained = retainer.Dequeue();
					callback(retained, index);
				}
			}

			foreach(var rect in existed) {
				callback(rect, rect.Index);
			}

			if (ManagedSelectedCell != null) {
				SelectedIndex = SelectedCellIndex(position.y);
				selectedCallback(ManagedSelectedCell, SelectedIndex);
			}
		}

		private float CellPosition(int index, bool isCustomRate)
		{
			var offcet = offcetPosition + CellSize * CellPivot.y + Spacing + SelectedPosition;
			var selectedUnderPosition = offcet - SelectedCellSize * 0.5f;
			var selectedOverPosition = offcet + SelectedCellSize * 0.5f;
			var value = Padding.Top + (CellSize + Spacing) * index + CellSize * CellPivot.y + Spacing + SelectedPosition;
			// Past the selected band, a cell is pushed down by the selected cell's padding and
			// size, minus one normal cell and two spacings. Inside the band, it is interpolated
			// from the selected cell's position toward the side it lies on.
			if(value > selectedOverPosition) {
				value += SelectedCellPadding.Top + SelectedCellPadding.Bottom + SelectedCellSize - (Spacing * 2f) - CellSize;
			} else if(value > selectedUnderPosition) {
				float rate = (value - selectedUnderPosition) / (selectedOverPosition - selectedUnderPosition);
				rate = (rate * 2f) - 1f;
				var overlaped = selectedOverPosition + SelectedCellPadding.Top + SelectedCellPadding.Bottom + SelectedCellSize - (Spacing * 2f) - CellSize;
				var underlaped = selectedUnderPosition + SelectedCellPadding.Top;
				var calceledPosition = rate < 0 ? underlaped : overlaped;
				if(isCustomRate) {
					rate = Mathf.Pow(rate, 3);
					rate = Mathf.Clamp01(Math.Abs(rate * 2) - 1);
				} else {
					rate = Math.Abs(rate);
				}
				value = Mathf.Lerp(SelectedCellPosition(), calceledPosition, rate);
			}
			return value;
		}

		private int SelectedCellIndex(float span)
		{
			span -= SelectedCellPadding.Top - Padding.Top;
			span += CellSize * CellPivot.y + SelectedCellPadding.Bottom;
			var value = (int)Math.Floor(span / (CellSize + Spacing));
			return Mathf.Clamp(value, 0, VirtualCellCount - 1);
		}

	}
}
