// Stands in for Unity's UnityEngine.UI.GraphicRaycaster: lets a canvas take pointer input (the host sends
// pointer events to objects directly).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
