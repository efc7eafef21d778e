// Stands in for Unity's UnityEngine.UI.BaseMeshEffect: changes the mesh of the Graphic beside it when it is built.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic
        {
            get { return this.GetComponent<Graphic>(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
