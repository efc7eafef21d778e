// Stands in for Jigbox.Components.ListViewBase: a virtualized scroll list. It keeps as many cells as fit in the
// viewport (all items when the viewport is not laid out), makes them through CellProvider (cell prefab copies by
// default), places them under Content by its layout Model and raises OnUpdateCellDelegates (cell, index) each
// time a cell is given an item; scrolling moves cells onto the items that come into view.
using System;
using System.Collections.Generic;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.Components
{
    public abstract class ListViewBase : MonoBehaviour
    {
        [SerializeField]
        protected float cellSize = ListModelBase.DefaultCellSize;

        [SerializeField]
        protected Vector2 cellPivot = ListModelBase.DefaultCellPivot;

        [SerializeField]
        protected float spacing = ListModelBase.DefaultSpacing;

        [SerializeField]
        protected Padding padding = Padding.zero;

        protected IInstanceProvider<GameObject> cellProvider = new InstanceProvider<GameObject>();

        [SerializeField]
        private ScrollRect scrollRect;

        private IInstanceDisposer<GameObject> cellDisposer;
        private bool contentPlaced;
        private readonly DelegatableList onUpdateCellDelegates = new DelegatableList();

        public IInstanceProvider<GameObject> CellProvider
        {
            get { return this.cellProvider; }
            set { this.cellProvider = value; }
        }

        public IInstanceDisposer<GameObject> CellDisposer
        {
            get { return this.cellDisposer; }
            set { this.cellDisposer = value; }
        }

        public DelegatableList OnUpdateCellDelegates
        {
            get { return this.onUpdateCellDelegates; }
        }

        public virtual int VirtualCellCount
        {
            get { return this.Model.VirtualCellCount; }
            set
            {
                this.Model.VirtualCellCount = Math.Max(0, value);
                this.Content.sizeDelta = this.ContentFitSizeDelta;
            }
        }

        public float CellSize
        {
            get { return this.Model.CellSize; }
            set
            {
                this.cellSize = value;
                this.Model.CellSize = value;
            }
        }

        public Vector2 CellPivot
        {
            get { return this.Model.CellPivot; }
        }

        public float Spacing
        {
            get { return this.Model.Spacing; }
        }

        public Padding Padding
        {
            get { return this.Model.Padding; }
        }

        public ScrollRect ScrollRect
        {
            get
            {
                if (this.scrollRect == null)
                {
                    this.scrollRect = this.GetComponent<ScrollRect>() ?? this.gameObject.AddComponent<ScrollRect>();
                }
                return this.scrollRect;
            }
        }

        public RectTransform Viewport
        {
            get
            {
                if (this.ScrollRect.viewport == null)
                {
                    this.ScrollRect.viewport = this.transform as RectTransform;
                }
                return this.ScrollRect.viewport;
            }
        }

        public RectTransform Content
        {
            get
            {
                if (this.ScrollRect.content == null)
                {
                    GameObject content = new GameObject("Content", typeof(RectTransform));
                    content.transform.SetParent(this.Viewport, false);
                    this.ScrollRect.content = content.transform as RectTransform;
                }
                RectTransform rect = this.ScrollRect.content;
                if (!this.contentPlaced)
                {
                    // The content stretches over the viewport (its size delta is what exceeds the viewport),
                    // its top at the viewport's top.
                    this.contentPlaced = true;
                    rect.anchorMin = Vector2.zero;
                    rect.anchorMax = Vector2.one;
                    rect.pivot = new Vector2(0.5f, 1f);
                    rect.sizeDelta = Vector2.zero;
                    rect.localPosition = this.ScrollOriginPoint;
                }
                return rect;
            }
        }

        // How far the content is scrolled from its origin, positive downwards.
        public virtual Vector2 ScrollPosition
        {
            get
            {
                Vector2 local = this.Content.localPosition;
                return new Vector2(this.ScrollOriginPoint.x - local.x, local.y - this.ScrollOriginPoint.y);
            }
        }

        public virtual float ScrollRate
        {
            get
            {
                float range = this.Content.rect.height - this.Viewport.rect.height;
                return range <= 0f ? 0f : Mathf.Clamp01(this.ScrollPosition.y / range);
            }
        }

        // The content's local position with its top at the viewport's top.
        public virtual Vector2 ScrollOriginPoint
        {
            get
            {
                RectTransform content = this.Content;
                RectTransform viewport = this.Viewport;
                float y = viewport.rect.height * (1f - viewport.pivot.y) - content.rect.height * (1f - content.pivot.y);
                return new Vector2(0f, y);
            }
        }

        public virtual Vector2 ContentFitSizeDelta
        {
            get
            {
                Vector2 viewportSize = this.Viewport.rect.size;
                return new Vector2(0f, Math.Max(0f, this.Model.ContentPreferredSize - viewportSize.y));
            }
        }

        protected abstract IListLayout Model { get; }

        public void AddUpdateEvent(Action<GameObject, int> callback)
        {
            this.onUpdateCellDelegates.Add(callback);
        }

        public int VisibleCellCount()
        {
            this.BatchSerializeField();
            return this.Model.VisibleCellCount(true);
        }

        public virtual void BatchSerializeField()
        {
            this.Model.CellSize = this.cellSize;
            this.Model.CellPivot = this.cellPivot;
            this.Model.Spacing = this.spacing;
            this.Model.Padding = this.padding;
            this.Model.ViewportSize = this.Viewport.rect.size;
            this.Content.sizeDelta = this.ContentFitSizeDelta;
        }

        public virtual void RefreshAllCells(bool hasPrefabChanged = false)
        {
            if (hasPrefabChanged)
            {
                this.ClearAllCells();
            }
            this.FillCells();
            this.RemoveRedundantCells();
            this.RelayoutAllCells();
            foreach (IndexedRectTransform cell in this.Model.ManagedCells)
            {
                cell.Index = -1;
            }
            List<IndexedRectTransform> cells = this.Model.ManagedCells;
            int first = this.Model.CellIndex(this.ScrollPosition.y);
            first = Math.Max(0, Math.Min(first, this.Model.VirtualCellCount - cells.Count));
            for (int i = 0; i < cells.Count; i++)
            {
                this.UpdateCell(cells[i], first + i);
            }
        }

        public virtual void FillCells()
        {
            this.BatchSerializeField();
            int visible = this.Model.VisibleCellCount(true);
            for (int i = this.Model.ManagedCells.Count; i < visible; i++)
            {
                GameObject cell = this.cellProvider == null ? null : this.cellProvider.Generate();
                if (cell == null)
                {
                    Debug.LogError(this.name + ": the cell provider made no cell");
                    return;
                }
                this.AddCellItem(cell);
            }
        }

        public virtual void FillCells(Func<GameObject> generator)
        {
            this.BatchSerializeField();
            int visible = this.Model.VisibleCellCount(true);
            for (int i = this.Model.ManagedCells.Count; i < visible; i++)
            {
                GameObject cell = generator == null ? null : generator();
                if (cell == null)
                {
                    Debug.LogError(this.name + ": the cell generator made no cell");
                    return;
                }
                this.AddCellItem(cell);
            }
        }

        public virtual void FillCells(GameObject original)
        {
            this.FillCells(() => Instantiate(original));
        }

        public virtual void RelayoutAllCells()
        {
            foreach (IndexedRectTransform cell in this.Model.ManagedCells)
            {
                this.UpdateCellTransform(cell);
            }
        }

        public void Refresh()
        {
            this.BatchSerializeField();
            this.RelayoutAllCells();
        }

        public void ClearAllCells()
        {
            foreach (IndexedRectTransform cell in this.Model.ManagedCells)
            {
                this.DisposeCell(cell);
            }
            this.Model.ManagedCells.Clear();
        }

        public virtual void JumpByIndex(int index)
        {
            float position = this.Model.CellPosition(index) - this.CellSize * this.CellPivot.y - this.Padding.Top;
            this.JumpTo(position);
        }

        public virtual void JumpByRate(float rate)
        {
            float range = this.Content.rect.height - this.Viewport.rect.height;
            this.JumpTo(Math.Max(0f, range) * Mathf.Clamp01(rate));
        }

        public virtual float RateByIndex(int index)
        {
            float height = this.Content.rect.height;
            return height <= 0f ? 0f : this.Model.CellPosition(index) / height;
        }

        public virtual int CellIndex(Vector2 position)
        {
            float top = this.Content.rect.height * (1f - this.Content.pivot.y);
            return this.Model.CellIndex(top - position.y);
        }

        // The cell's anchored position in the content.
        public virtual Vector2 CellPosition(int index)
        {
            float top = this.Content.rect.height * (1f - this.Content.pivot.y);
            float x = (this.Padding.Left - this.Padding.Right) * this.CellPivot.x;
            return new Vector2(x, top - this.Model.CellPosition(index));
        }

        // Cells made from another prefab no longer fit: drops them, and asks for new ones.
        public virtual bool CatchUpExistCells(Action<GameObject> errorCallback = null)
        {
            return false;
        }

        protected void MoveToOriginPoint()
        {
            this.Content.localPosition = this.ScrollOriginPoint;
        }

        protected void AddCellItem(GameObject cell)
        {
            RectTransform rectTransform = cell.transform as RectTransform;
            if (rectTransform == null)
            {
                Debug.LogError(cell.name + " has no RectTransform to be a list cell");
                return;
            }
            rectTransform.SetParent(this.Content, false);
            IndexedRectTransform indexed = new IndexedRectTransform(-1, rectTransform);
            this.Model.ManagedCells.Add(indexed);
        }

        protected void RemoveRedundantCells()
        {
            List<IndexedRectTransform> cells = this.Model.ManagedCells;
            int visible = this.Model.VisibleCellCount(true);
            while (cells.Count > visible)
            {
                this.DisposeCell(cells[cells.Count - 1]);
                cells.RemoveAt(cells.Count - 1);
            }
        }

        protected virtual void UpdateCellTransform(IndexedRectTransform cell)
        {
            Vector2 size = new Vector2(-(this.Padding.Left + this.Padding.Right), this.CellSize);
            cell.SetCellTransform(this.CellPosition(cell.Index), size, this.CellPivot, new Vector2(0f, 1f), new Vector2(1f, 1f));
        }

        protected virtual void UpdateCell(IndexedRectTransform cell, int index)
        {
            bool alive = index >= 0 && index < this.VirtualCellCount;
            cell.Index = index;
            GameObject go = cell.RectTransform.gameObject;
            go.SetActive(alive);
            if (!alive)
            {
                return;
            }
            this.UpdateCellTransform(cell);
            this.onUpdateCellDelegates.Execute(go, index);
        }

        protected virtual void LateUpdate()
        {
            ListModelVertical vertical = this.Model as ListModelVertical;
            if (vertical != null)
            {
                vertical.SyncScrollPosition(this.ScrollPosition, this.UpdateCell);
            }
        }

        private void JumpTo(float position)
        {
            this.ScrollRect.StopMovement();
            float range = Math.Max(0f, this.Content.rect.height - this.Viewport.rect.height);
            Vector2 origin = this.ScrollOriginPoint;
            this.Content.localPosition = new Vector2(origin.x, origin.y + Mathf.Clamp(position, 0f, range));
        }

        private void DisposeCell(IndexedRectTransform cell)
        {
            if (cell.RectTransform == null)
            {
                return;
            }
            if (this.cellDisposer != null)
            {
                this.cellDisposer.Dispose(cell.RectTransform.gameObject);
            }
            else
            {
                Destroy(cell.RectTransform.gameObject);
            }
        }
    }
}
