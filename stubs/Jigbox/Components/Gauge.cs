// Stands in for Jigbox.Components.Gauge: a fill gauge whose Value runs from 0 to 1.
using UnityEngine;

namespace Jigbox.Components
{
    public class Gauge : MonoBehaviour
    {
        [SerializeField]
        private float value;

        public float Value
        {
            get { return this.value; }
            set { this.value = Mathf.Clamp01(value); }
        }
    }
}
