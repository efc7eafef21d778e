// Stands in for Jigbox.Components.Carousel: a looping row of cells showing one at a time. ShowCellAt and
// Change{Next,Prev}Cell move the content through its transition and raise the change-index events.
using System;
using System.Collections.Generic;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.UI;

namespace Jigbox.Components
{
    public class Carousel : MonoBehaviour
    {
        private readonly List<GameObject> cells = new List<GameObject>();
        private readonly DelegatableList onChangeIndex = new DelegatableList();
        private GridLayoutGroup cellLayoutGroup;
        private CarouselTransitionBase transitionBase;
        private int currentIndex;

        public bool DisableScroll { get; set; }

        public int CurrentIndex
        {
            get { return this.currentIndex; }
        }

        public GridLayoutGroup CellLayoutGroup
        {
            get
            {
                if (this.cellLayoutGroup == null)
                {
                    GridLayoutGroup[] groups = this.GetComponentsInChildren<GridLayoutGroup>(true);
                    this.cellLayoutGroup = groups.Length > 0 ? groups[0] : null;
                    if (this.cellLayoutGroup == null)
                    {
                        GameObject content = new GameObject("Content", typeof(RectTransform));
                        content.transform.SetParent(this.transform, false);
                        this.cellLayoutGroup = content.AddComponent<GridLayoutGroup>();
                    }
                }
                return this.cellLayoutGroup;
            }
        }

        public CarouselTransitionBase TransitionBase
        {
            get
            {
                if (this.transitionBase == null)
                {
                    CarouselTransitionBase[] transitions = this.GetComponents<CarouselTransitionBase>();
                    this.transitionBase = transitions.Length > 0
                        ? transitions[0]
                        : (CarouselTransitionBase)this.gameObject.AddComponent(PrefabScripts.Concrete(typeof(BasicCarouselTransition)));
                }
                this.transitionBase.Content = this.CellLayoutGroup.transform as RectTransform;
                return this.transitionBase;
            }
        }

        public void AddCell(GameObject cell)
        {
            cell.transform.SetParent(this.CellLayoutGroup.transform, false);
            this.cells.Add(cell);
        }

        public void RemoveAllCell()
        {
            foreach (GameObject cell in this.cells)
            {
                if (cell != null)
                {
                    Destroy(cell);
                }
            }
            this.cells.Clear();
            this.currentIndex = 0;
        }

        public void Relayout()
        {
            GridLayoutGroup grid = this.CellLayoutGroup;
            float step = grid.cellSize.x + grid.spacing.x;
            for (int i = 0; i < this.cells.Count; i++)
            {
                RectTransform rect = this.cells[i].transform as RectTransform;
                if (rect != null)
                {
                    rect.sizeDelta = grid.cellSize;
                    rect.anchoredPosition = new Vector2(step * i, 0f);
                }
            }
            this.currentIndex = this.cells.Count == 0 ? 0 : Mathf.Clamp(this.currentIndex, 0, this.cells.Count - 1);
            this.TransitionBase.MoveContent(this.ContentPosition(this.currentIndex));
        }

        public void AddChangeIndexEvent(Action<int> callback)
        {
            this.onChangeIndex.Add(callback);
        }

        public void ShowCellAt(int index, bool isAnimation = false)
        {
            if (this.cells.Count == 0)
            {
                return;
            }
            int next = ((index % this.cells.Count) + this.cells.Count) % this.cells.Count;
            Vector3 to = this.ContentPosition(next);
            if (isAnimation)
            {
                this.TransitionBase.MoveContent(to);
            }
            else
            {
                this.CellLayoutGroup.transform.localPosition = to;
            }
            if (next != this.currentIndex)
            {
                this.currentIndex = next;
                this.onChangeIndex.Execute(next);
            }
        }

        public void ChangeNextCell()
        {
            if (!this.DisableScroll)
            {
                this.ShowCellAt(this.currentIndex + 1, true);
            }
        }

        public void ChangePrevCell()
        {
            if (!this.DisableScroll)
            {
                this.ShowCellAt(this.currentIndex - 1, true);
            }
        }

        private Vector3 ContentPosition(int index)
        {
            GridLayoutGroup grid = this.CellLayoutGroup;
            return new Vector3(-(grid.cellSize.x + grid.spacing.x) * index, 0f, 0f);
        }
    }
}
