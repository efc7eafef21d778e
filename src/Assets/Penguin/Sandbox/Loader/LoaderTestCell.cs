/*
 * Scroll-view cell that keeps the number given by Setup and shows it as "Cell: n". LoaderTest
 * reads Index when logging.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.Loader
{
    public class LoaderTestCell : MonoBehaviour
    {
        [SerializeField]
        private Text label;

        private int index;

        public int Index { get { return this.index; } }

        public void Setup(int index)
        {
            this.index = index;
            this.label.text = string.Format("Cell: {0}", index);
        }
    }
}
