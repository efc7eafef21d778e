// Stands in for Jigbox.Components.BulletBase: one page-indicator bullet, told when it is selected.
using UnityEngine;

namespace Jigbox.Components
{
    public abstract class BulletBase : MonoBehaviour
    {
        public abstract void Initialize();

        public abstract void OnSelect();

        public abstract void OnDeselect();
    }
}
