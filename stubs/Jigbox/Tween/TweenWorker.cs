// Stands in for Jigbox's tween driver: a hidden object kept across scenes whose Update advances every running
// tween by the engine's Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jigbox.Tween
{
    internal sealed class TweenWorker : MonoBehaviour
    {
        private static TweenWorker instance;
        private static readonly List<Func<float, bool>> steps = new List<Func<float, bool>>();

        internal static void Add(Func<float, bool> step)
        {
            if (instance == null)
            {
                // A new world (the last worker went with it): its tweens are gone too.
                steps.Clear();
                GameObject go = new GameObject("TweenWorker");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenWorker>();
            }
            if (!steps.Contains(step))
            {
                steps.Add(step);
            }
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Func<float, bool> step in steps.ToArray())
            {
                bool running;
                try
                {
                    running = step(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    running = false;
                }
                if (!running)
                {
                    steps.Remove(step);
                }
            }
        }
    }
}
