// Stands in for Unity's UnityEngine.UI.LayoutGroup: arranges the active children of its rect when the layout
// is rebuilt (LayoutRebuilder).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return this.m_Padding; }
            set { this.m_Padding = value; }
        }

        public TextAnchor childAlignment { get; set; }

        protected RectTransform rectTransform
        {
            get { return (RectTransform)this.transform; }
        }

        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> list = new List<RectTransform>();
                foreach (Transform child in this.transform)
                {
                    if (!child.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    list.Add((RectTransform)child);
                }
                return list;
            }
        }

        // Puts a child's top-left corner at (x, y) from the group's top-left (y downwards), with the given size.
        protected void PlaceChild(RectTransform child, float x, float y, float width, float height)
        {
            Rect r = this.rectTransform.rect;
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            child.sizeDelta = new Vector2(width, height);
            child.anchoredPosition = new Vector2(r.xMin + x + width * child.pivot.x, r.yMax - y - height * (1f - child.pivot.y));
        }

        internal abstract void Arrange();
    }
}
