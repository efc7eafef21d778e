// Stands in for Jigbox.Components.RaycastArea: an invisible graphic that receives touches for a button.
using UnityEngine.UI;

namespace Jigbox.Components
{
    public class RaycastArea : MaskableGraphic
    {
    }
}
