// Stands in for Unity's UnityEngine.GUI: the immediate-mode GUI's skin (no OnGUI pass runs here).
namespace UnityEngine
{
    public static class GUI
    {
        private static GUISkin currentSkin;

        public static GUISkin skin
        {
            get
            {
                if (currentSkin == null)
                {
                    currentSkin = ScriptableObject.CreateInstance<GUISkin>();
                }
                return currentSkin;
            }
            set { currentSkin = value; }
        }
    }
}
