/*
 * Shows a debug canvas prefab loaded from Resources, with the given text. Its button destroys the
 * canvas and then runs the action.
 */
using UnityEngine;
using UnityEngine.UI;
using Penguin.View.Common.Dialog;
using Penguin;

namespace SelmeVel
{
    static class DebugDialog
    {
        public static void Show(string text, System.Action action)
        {
            var clone = Object.Instantiate(Resources.Load("Default/Prefabs/2DGUI/Debug/DebugCanvas"));
            GameObject canvas = clone as GameObject;

            // Only the first Text and the first Button found in the prefab are used.
            canvas.GetComponentInChildren<Text>().text = text;
            canvas.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                Object.Destroy(canvas.gameObject);
                action();
            });

        }
    }
}
