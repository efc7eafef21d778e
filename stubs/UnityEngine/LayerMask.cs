// Stands in for Unity's UnityEngine.LayerMask: layer names of the project's tag manager, by number.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", string.Empty, "Water", "UI" };

        // The built-in layers have their Unity numbers; other names get the next free user layer (8..31).
        private static readonly System.Collections.Generic.Dictionary<string, int> userLayers = new System.Collections.Generic.Dictionary<string, int>();

        public static int NameToLayer(string layerName)
        {
            int i = System.Array.IndexOf(builtin, layerName);
            if (i >= 0 && layerName.Length > 0)
            {
                return i;
            }
            int layer;
            if (!userLayers.TryGetValue(layerName, out layer))
            {
                if (userLayers.Count >= 24)
                {
                    return -1;
                }
                layer = 8 + userLayers.Count;
                userLayers[layerName] = layer;
            }
            return layer;
        }
    }
}
