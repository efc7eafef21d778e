// Stands in for Unity's UnityEngine.UI.Selectable: the base of interactive controls (interactable switch,
// target graphic).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return this.m_Interactable; }
            set { this.m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return this.m_TargetGraphic; }
            set { this.m_TargetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            if (!this.m_Interactable)
            {
                return false;
            }
            foreach (CanvasGroup g in this.GetComponentsInParent<CanvasGroup>())
            {
                if (!g.interactable)
                {
                    return false;
                }
                if (g.ignoreParentGroups)
                {
                    break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
        }
    }
}
