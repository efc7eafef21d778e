/*
 * Forwards Unity's Awake, Start, Update and OnDestroy messages to overridable hooks, but skips
 * OnFinish when destruction comes from quitting the application.
 */
using UnityEngine;

namespace Penguin.View
{
    public abstract class ViewBase : MonoBehaviour
    {
        private bool isQuitting;

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnFinish()
        {
        }

        private void Awake()
        {
            OnAwake();
        }

        private void Start()
        {
            OnStart();
        }

        private void Update()
        {
            OnUpdate();
        }

        private void OnDestroy()
        {
            // Unity sends OnApplicationQuit before destroying objects at quit, so OnFinish runs
            // only for destruction during play.
            if (!isQuitting)
            {
                OnFinish();
            }
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }
    }
}
