using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using UnityEngine;

namespace Penguin.View.Common.Scroll
{
	/// <summary>
	/// Penguin scroll list.
	/// Supported only VerticalList
	/// </summary>

	// disable warning CS0618: 'Jigbox.Components.ListView' is obsolete: 'Use ListViews instead. i.e. FlexibleCellSizeListView'
	#pragma warning disable 0618
	[RequireComponent(typeof(ListViewBase))]
	public class PenguinScrollList : ViewBase
	{
		[SerializeField]
		private GameObject itemPrefab;

		private ListViewVertical listView;
		private IList<IAdaptor> adaptors;
		private PenguinInstanceProvider CellProvider { get; set; }

		/// <summary>
		/// Change CellPrefab after create.
		/// Set CellPrefab Before ListView.Awake()
		/// </summary>
		public GameObject CellPrefab
		{
			// Null until a prefab is assigned here or itemPrefab creates a provider in ListView.
			get { return CellProvider != null ? CellProvider.Prefab : null;}
			set
			{
				// The first assignment creates the provider, sized by the visible cell count, and
				// installs it as both provider and disposer. Later assignments only swap the
				// prefab.
				if (CellProvider == null)
				{
					CellProvider = new PenguinInstanceProvider(value, ListView.VisibleCellCount());
					ListView.CellProvider = CellProvider;
					ListView.CellDisposer = CellProvider;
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
		public ListViewVertical ListView
		{
			get
			{
				if (listView == null)
				{
					// Resolved on first access. OnUpdateCell is registered by name, so renaming
					// that method breaks the callback.
					listView = GetComponent<ListViewVertical>();
					listView.OnUpdateCellDelegates.Add(this, "OnUpdateCell", null, 0);
				    // When itemPrefab is set in the inspector, the provider is built here.
				    // CellPrefab then only replaces its prefab.
				    if (itemPrefab != null)
				    {
				        CellProvider = new PenguinInstanceProvider(itemPrefab, listView.VisibleCellCount());
				        listView.CellProvider = CellProvider;
				        listView.CellDisposer = CellProvider;
				    }
				}
				return listView;
			}
		}

		/// <summary>
		/// Bind a adaptor list to a PenguinScrollList
		/// Please call CellAdaptor.DestroyAdaptorList() after disable scroll list
		/// </summary>
		/// <param name="adaptors">CellAdaptor List, use CellAdaptor.CreateAdaptorList() to create one</param>
		/// <typeparam name="T">CellAdaptor type</typeparam>
		public void BindAdaptors<T>(IList<CellAdaptor<T>> adaptors)
		{
			// The adaptors are copied into a new list. Items added to the caller's list later are
			// not seen until BindAdaptors is called again.
			this.adaptors = adaptors.Cast<IAdaptor>().ToList();
			ListView.VirtualCellCount = adaptors.Count;
			ListView.RefreshAllCells(false);    // Instant refresh is important
		}

		/// <summary>
		/// Jump to index.
		/// </summary>
		/// <param name="index">index</param>
		public void JumpByIndex(int index)
		{
			ListView.JumpByIndex(index);
		}
		
		public void ClearAllCells()
		{
			ListView.ClearAllCells();
		}

		// callback when UpdateCell.
		private void OnUpdateCell(GameObject item, int index)
		{
			var cell = item.GetComponent<ICell>();
			// Items without an ICell component are skipped.
			if (cell != null)
			{	
				var click = cell as IClickEvent;
				var refresh = cell as IRefreshEvent;

				if (click != null)
				{
					// BindAdaptors must have run first, and index must be below the bound count.
					adaptors[index].UpdateCellClickEvent(click.OnClickCell);
				}

				if (refresh != null)
				{
					adaptors[index].UpdateCellRefreshEvent(refresh.OnRefreshCell);
				}
				
				// Click and refresh handlers are updated before the adaptor is rebound and the
				// cell redrawn.
				cell.RebindAdaptor(adaptors[index]);
				cell.OnUpdateCell();
			}
		}
	}

	#pragma warning restore 0618

}
