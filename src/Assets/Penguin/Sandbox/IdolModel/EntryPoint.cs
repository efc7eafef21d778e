/*
 * Runs in the editor and holds references to an IdolModel and a Live2D camera; Start has no body.
 */
using UnityEngine;

namespace Penguin.Sandbox.IdolModel
{
    using Penguin.View.Live2D;

    [ExecuteInEditMode]
    public class EntryPoint : MonoBehaviour
    {
        [SerializeField]
        private IdolModel model;

        [SerializeField]
        private Camera live2DCamera;

        // Use this for initialization
        private void Start()
        {
        }
    }
}
