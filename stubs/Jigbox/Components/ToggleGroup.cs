// Stands in for Jigbox.Components.ToggleGroup: keeps one of its toggles on. Turning a toggle on turns the others
// off, sets ActiveToggleIndex and raises OnActiveToggleChangedDelegates with the index. A group holding no toggle
// stands at index 0.
using System;
using System.Collections.Generic;
using Jigbox.Delegatable;
using UnityEngine;

namespace Jigbox.Components
{
    public class ToggleGroup : MonoBehaviour
    {
        // Not filled from the scene: the toggles of a group are the ones added to it.
        protected List<BasicToggle> toggles = new List<BasicToggle>();

        private readonly DelegatableList onActiveToggleChangedDelegates = new DelegatableList();
        private int activeToggleIndex = -1;
        private bool changing;

        // A group left without toggles here (the scene's own are not filled) stands at its first, as a designer
        // leaves a tab group, until it is set.
        public int ActiveToggleIndex
        {
            get { return this.activeToggleIndex < 0 && this.toggles.Count == 0 ? 0 : this.activeToggleIndex; }
        }

        public DelegatableList OnActiveToggleChangedDelegates
        {
            get { return this.onActiveToggleChangedDelegates; }
        }

        public void Add(BasicToggle toggle, DelegatableObject.Callback onValueChanged = null)
        {
            if (toggle == null || this.toggles.Contains(toggle))
            {
                return;
            }
            this.toggles.Add(toggle);
            // a toggle's copy made apart (FilterSorterGroup's single-choice toggles) stands in the group
            Transform root = toggle.transform.root;
            if (root != this.transform.root)
            {
                root.SetParent(this.transform, false);
            }
            this.Watch(toggle);
            if (onValueChanged != null)
            {
                toggle.OnValueChangedDelegates.Add(onValueChanged);
            }
            if (toggle.IsOn)
            {
                this.Activate(this.toggles.Count - 1);
            }
        }

        public void AddEvent(Action<int> callback)
        {
            this.onActiveToggleChangedDelegates.Add(callback);
        }

        public void SetActive(int index)
        {
            this.Activate(index);
        }

        internal BasicToggle ToggleAt(int index)
        {
            return index >= 0 && index < this.toggles.Count ? this.toggles[index] : null;
        }

        public bool CanChangeValue(bool nextValue)
        {
            return nextValue;
        }

        protected virtual void Awake()
        {
            this.toggles.RemoveAll(t => t == null);
            for (int i = 0; i < this.toggles.Count; i++)
            {
                this.Watch(this.toggles[i]);
                if (this.toggles[i].IsOn && this.activeToggleIndex < 0)
                {
                    this.activeToggleIndex = i;
                }
            }
        }

        private void Watch(BasicToggle toggle)
        {
            toggle.ValueChangeValidator = this.CanChangeValue;
            toggle.OnValueChangedDelegates.Add(() =>
            {
                if (toggle.IsOn && !this.changing)
                {
                    this.Activate(this.toggles.IndexOf(toggle));
                }
            });
        }

        private void Activate(int index)
        {
            this.changing = true;
            try
            {
                for (int i = 0; i < this.toggles.Count; i++)
                {
                    this.toggles[i].IsOn = i == index;
                }
            }
            finally
            {
                this.changing = false;
            }
            if (this.activeToggleIndex == index)
            {
                return;
            }
            this.activeToggleIndex = index;
            this.onActiveToggleChangedDelegates.Execute(index);
        }
    }
}
