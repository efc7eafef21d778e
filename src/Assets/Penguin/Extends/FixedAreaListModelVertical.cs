/*
 * Vertical list layout that reserves extra room above and below the cells: HeaderOffset is added
 * to the top padding and FooterOffset to the bottom padding, both when sizing the content and when
 * counting visible cells.
 */
using System;
using System.Linq;
using UnityEngine;
using Jigbox;
using Jigbox.Components;

namespace Penguin.Extends
{
	public class FixedAreaListModelVertical : ListModelVertical
	{

		public float HeaderOffset {
			get;
			set;
		}
		
		public float FooterOffset {
			get;
			set;
		}

		public override float ContentPreferredSize {
			get {
				// An empty list is still sized as one cell, so the content height never falls
				// below the padding, the offsets and one CellSize.
				int count = Math.Max(1, VirtualCellCount);
				var result = Padding.Top + HeaderOffset + Padding.Bottom + FooterOffset + (CellSize + Spacing) * count - Spacing;
				return result;
			}
		}

		public override int VisibleCellCount(bool extendable)
		{
			var baseResult = VisibleUnitCount(ViewportSize.y, Padding.Top + HeaderOffset, Padding.Bottom + FooterOffset, CellSize, Spacing, extendable);
			if(extendable) {
				return baseResult + 1;
			} else {
				return baseResult;
			}
		}
	}
}
