// Stands in for Jigbox.Components.TabbedPane: tabs (a ToggleGroup on the same object) over contents; when the
// active tab changes it tells every ITabbedPaneContents under it and above it.
using UnityEngine;

namespace Jigbox.Components
{
    [RequireComponent(typeof(ToggleGroup))]
    public class TabbedPane : MonoBehaviour
    {
        private void Awake()
        {
            ToggleGroup group = this.GetComponent<ToggleGroup>();
            group.AddEvent(index =>
            {
                BasicToggle tab = group.ToggleAt(index);
                foreach (ITabbedPaneContents contents in this.GetComponentsInChildren<ITabbedPaneContents>(true))
                {
                    contents.TabChanged(this, tab, index);
                }
                foreach (ITabbedPaneContents contents in this.GetComponentsInParent<ITabbedPaneContents>(true))
                {
                    contents.TabChanged(this, tab, index);
                }
            });
        }
    }
}
