// Stands in for a NovelKit message window: the window object and the controller of its text.
using UnityEngine;

namespace Jigbox.NovelKit
{
    public class AdvWindow : MonoBehaviour
    {
        public AdvWindowTextController TextController { get; internal set; }
    }
}
