// Stands in for Unity's UnityEngine.GL: low-level drawing (nothing is drawn).
namespace UnityEngine
{
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
