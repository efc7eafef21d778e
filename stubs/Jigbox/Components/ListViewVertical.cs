// Stands in for Jigbox.Components.ListViewVertical: a list view laid out top to bottom by a ListModelVertical.
using UnityEngine;

namespace Jigbox.Components
{
    public class ListViewVertical : ListViewBase
    {
        [SerializeField]
        private ListModelVertical model = new ListModelVertical();

        protected override IListLayout Model
        {
            get { return this.model; }
        }
    }
}
