/*
 * Wraps list items as cell adaptors that also carry selection state: a mark, an order and whether
 * the item can be selected. Every setter stores its value and then fires the adaptor's refresh
 * event, so bound cells can redraw.
 */
using System;
using System.Collections.Generic;

namespace Penguin.View.Common.Scroll
{
	public class SelectableAdaptor<T> : CellAdaptor<T>, ISelectableAdaptor
	{
		/// <summary>
		/// The constructor is private, so instances come only from CreateAdaptorList. Each starts
		/// unmarked, with order 0, and selectable.
		/// </summary>
		private SelectableAdaptor(
			int index,
			T valueObject,
			Action<IAdaptor> onClick,
			Action<IAdaptor> onRefresh,
			Action<IAdaptor> onLongPress,
			Func<IAdaptor, bool> grayOutRule)
			: base(index, valueObject, onClick, onRefresh, onLongPress, grayOutRule)
		{
			SelectedOrder = 0;
			SelectedMark = false;
			Selectable = true;
		}

		public int SelectedOrder { get; private set; }
		
		public bool SelectedMark { get; private set; }
		
		public bool Selectable { get; private set; }
		
		public static IList<SelectableAdaptor<T>> CreateAdaptorList(	
			IList<T> list, 
			Action<IAdaptor> onClick = null,
			Action<IAdaptor> onRefresh = null,
			Action<IAdaptor> onLongPress = null,
			Func<IAdaptor, bool> grayOutRule = null)
		{
			var adaptorList = new List<SelectableAdaptor<T>>();

			// A null list gives an empty result. Each adaptor gets its position as index; the
			// third item gets 2.
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					adaptorList.Add(new SelectableAdaptor<T>(i, list[i], onClick, onRefresh, onLongPress, grayOutRule));
				}
			}
			
			return adaptorList;
		}

		public void SetSelectedMark(bool b)
		{
			SelectedMark = b;
			InvokeRefreshEvent();
		}

		public void SetSelectedOrder(int order)
		{
			SelectedOrder = order;
			InvokeRefreshEvent();
		}

		public void SetSelectable(bool b)
		{
			Selectable = b;
			InvokeRefreshEvent();
		}
	}
}
