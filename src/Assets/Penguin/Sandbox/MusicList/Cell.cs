/*
 * List cell that only writes the given string into its serialized Text label.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Sandbox.MusicList
{
    public class Cell : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        public void UpdateCell(string text)
        {
            this.text.text = text;
        }
    }
}
