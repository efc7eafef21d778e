using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using UnityEngine;

namespace Penguin.View.Common.Scroll
{
	/// <summary>
	/// Penguin tile list.
	/// </summary>

	// disable warning CS0618: 'Jigbox.Components.ListView' is obsolete: 'Use ListViews instead. i.e. FlexibleCellSizeListView'
	#pragma warning disable 0618
	[RequireComponent(typeof(TileViewBase))]
	public class PenguinTileList : ViewBase
	{
		private TileViewVertical tileView;
		private IList<IAdaptor> adaptors;
		private PenguinInstanceProvider CellProvider { get; set; }
		
		/// <summary>
		/// Change CellPrefab after create.
		/// Set CellPrefab Before ListView.Awake()
		/// </summary>
		public GameObject CellPrefab
		{
			get
			{
				return CellProvider != null ? CellProvider.Prefab : null;
			}
			set
			{
				if (CellProvider == null)
				{
					// The first assignment creates the provider and installs it as both provider
					// and disposer. Unlike PenguinScrollList, TileView never creates one, so this
					// setter must be called.
					CellProvider = new PenguinInstanceProvider(value, TileView.VisibleCellCount());
					TileView.CellProvider = CellProvider;
					TileView.CellDisposer = CellProvider;
				}
				else
				{
					CellProvider.Prefab = value;
				}
			}
		}

		/// <summary>
		/// list view cache.
		/// </summary>
		private TileViewVertical TileView
		{
			get
			{
				if (tileView == null)
				{
					tileView = GetComponent<TileViewVertical>();
					// Resolved on first access. OnUpdateCell is registered by name, so renaming
					// that method breaks the callback.
					tileView.OnUpdateCellDelegates.Add(this, "OnUpdateCell", null, 0);
				}
				return tileView;
			}
		}

		/// <summary>
		/// Bind a adaptor list to a PenguinTileList
		/// Please call CellAdaptor.DestroyAdaptorList() after disable scroll list
		/// </summary>
		/// <param name="adaptors">CellAdaptor List, use CellAdaptor.CreateAdaptorList() to create one</param>
		/// <typeparam name="T">CellAdaptor type</typeparam>
		public void BindAdaptors<T>(IList<CellAdaptor<T>> adaptors)
		{
			this.adaptors = adaptors.Cast<IAdaptor>().ToList();
			// The count comes from the copied list, which has the same length as the caller's list
			// at bind time.
			TileView.VirtualCellCount = this.adaptors.Count;
			TileView.RefreshAllCells(false);    // Instant refresh is important
		}

		public void ClearAllCells()
		{
			TileView.ClearAllCells();
		}

		// callback when UpdateCell.
		private void OnUpdateCell(GameObject item, int index)
		{
			var cell = item.GetComponent<ICell>();
			// Items without an ICell component are skipped. Otherwise BindAdaptors must have run,
			// with index below the bound count.
			if (cell != null)
			{
				var click = cell as IClickEvent;
				var refresh = cell as IRefreshEvent;

				if (click != null)
				{
					adaptors[index].UpdateCellClickEvent(click.OnClickCell);
				}

				if (refresh != null)
				{
					adaptors[index].UpdateCellRefreshEvent(refresh.OnRefreshCell);
				}
				
				// Handlers are updated before the adaptor is rebound and the cell redrawn.
				cell.RebindAdaptor(adaptors[index]);
				cell.OnUpdateCell();
			}
		}
	}
	#pragma warning restore 0618
}
