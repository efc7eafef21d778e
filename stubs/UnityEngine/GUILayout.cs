// Stands in for Unity's UnityEngine.GUILayout: immediate-mode debug controls. Nothing is shown and no one
// clicks: buttons answer false, toggles and sliders keep their value.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return false;
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            return value;
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return value;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return value;
        }

        public static GUILayoutOption MinHeight(float minHeight)
        {
            return new GUILayoutOption(minHeight);
        }
    }
}
