// Stands in for Unity's UnityEngine.UI.MaskableGraphic: a Graphic that a Mask may clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
