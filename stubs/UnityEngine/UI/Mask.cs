// Stands in for Unity's UnityEngine.UI.Mask: clips its children to its graphic (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
        public Graphic graphic
        {
            get { return this.GetComponent<Graphic>(); }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)this.transform; }
        }
    }
}
