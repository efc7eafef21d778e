// Stands in for Jigbox.NovelKit.AdvCameraManager: the cameras the scenario draws with.
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvCameraManager : MonoBehaviour
    {
        [SerializeField]
        protected Camera frontCamera;

        [SerializeField]
        protected Camera backCamera;

        [SerializeField]
        protected Camera optionalCamera;

        [SerializeField]
        protected Camera subCamera;

        public virtual void Init(AdvMainEngine engine)
        {
        }
    }
}
