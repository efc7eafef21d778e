// Stands in for Unity's UnityEngine.UI.Selectable: the base of interactive controls (interactable switch).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return this.m_Interactable; }
            set { this.m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return this.m_Interactable;
        }

        public virtual void Select()
        {
        }
    }
}
