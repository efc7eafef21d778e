// Stands in for Unity's UnityEngine.UI.Graphic: a UI element with a colour and material. Nothing is drawn, but
// its mesh is built (OnPopulateMesh, then the IMeshModifier components) at the end of a frame in which it was
// made dirty, as the canvas update does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> dirty = new List<Graphic>();
        private static Material defaultUiMaterial;

        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return this.m_Color; }
            set
            {
                this.m_Color = value;
                this.SetVerticesDirty();
            }
        }

        private static Material DefaultGraphicMaterial
        {
            get
            {
                if (defaultUiMaterial == null)
                {
                    defaultUiMaterial = Canvas.GetDefaultCanvasMaterial();
                }
                return defaultUiMaterial;
            }
        }

        public virtual Material material
        {
            get { return this.m_Material != null ? this.m_Material : DefaultGraphicMaterial; }
            set
            {
                this.m_Material = value;
                this.SetMaterialDirty();
            }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public virtual bool raycastTarget
        {
            get { return this.m_RaycastTarget; }
            set { this.m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)this.transform; }
        }

        public Canvas canvas
        {
            get { return this.GetComponentInParent<Canvas>(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.SetAllDirty();
        }

        internal void SetAllDirty()
        {
            this.SetLayoutDirty();
            this.SetVerticesDirty();
            this.SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
        }

        internal void SetMaterialDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
            if (!dirty.Contains(this))
            {
                dirty.Add(this);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = this.rectTransform.rect;
            Color32 c = this.color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        internal void RebuildMesh()
        {
            VertexHelper vh = new VertexHelper();
            this.OnPopulateMesh(vh);
            foreach (IMeshModifier modifier in this.GetComponents<IMeshModifier>())
            {
                Behaviour b = modifier as Behaviour;
                if (b == null || b.enabled)
                {
                    modifier.ModifyMesh(vh);
                }
            }
        }

        // The canvas update: builds the meshes of the graphics made dirty this frame.
        internal static void UpdateCanvases()
        {
            Graphic[] batch = dirty.ToArray();
            dirty.Clear();
            foreach (Graphic g in batch)
            {
                if (g == null || !g.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    g.RebuildMesh();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            dirty.Clear();
        }
    }
}
