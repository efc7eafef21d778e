// Stands in for Live2D Cubism SDK's Live2D.Cubism.Core.CubismMoc: the moc3 asset, i.e. the bytes of a model file
// that the Cubism Core revives into a moc.
using UnityEngine;

namespace Live2D.Cubism.Core
{
    public class CubismMoc : ScriptableObject
    {
        [SerializeField]
        private byte[] bytes;

        public byte[] Bytes
        {
            get { return this.bytes; }
            set { this.bytes = value; }
        }
    }
}
