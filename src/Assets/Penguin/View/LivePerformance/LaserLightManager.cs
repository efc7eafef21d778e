/*
 * Creates one laser light controller per category from serialized prefabs when the object awakes
 * and routes play, pause, resume and stop calls to it by category. A static map turns each
 * category into an array index that selects both the controller and its emitter count, which
 * ValidateParameterArrayLength checks parameter arrays against.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class LaserLightManager : MonoBehaviour, ILaserLightManager
    {
        public bool Loaded { get; private set; }

        // key: category, value: index
        private static readonly Dictionary<LaserLightCategory, int> CategoryMap = new Dictionary<LaserLightCategory, int>()
        {
            {LaserLightCategory.Stage, 0},
            {LaserLightCategory.Top, 1},
            {LaserLightCategory.SideIn, 2},
            {LaserLightCategory.SideOut, 3},
        };

        /// <summary>
        /// Indexed by the values in CategoryMap: Stage 7, Top 6, SideIn 6, SideOut 2.
        /// </summary>
        private static readonly int[] EmitterCountTable = new int[] { 7, 6, 6, 2 };

        public static bool ValidateParameterArrayLength(LaserLightCategory category, int length)
        {
            // A category with no mapping is reported as invalid rather than raising an error.
            if (!CategoryMap.ContainsKey(category))
            {
                return false;
            }
            int idx = CategoryMap[category];
            // E.g. Top with a length of 6 passes and a length of 7 fails.
            return EmitterCountTable[idx] == length;
        }

        private LaserLightController[] controllers;

        [SerializeField]
        private LaserLightController[] presetPrefabs;

        public void Play(LaserLightCategory category, string triggerName)
        {
            // The dictionary indexer throws KeyNotFoundException for a category not in
            // CategoryMap, unlike the check in ValidateParameterArrayLength.
            int idx = CategoryMap[category];
            
            // A null controller comes from an empty prefab slot, and the call is silently skipped.
            if (controllers[idx] == null)
            {
                return;
            }
            
            controllers[idx].Play(triggerName);
        }

        public void PlayRandom(LaserLightCategory category, LaserLightRandomParameter parameter)
        {
            int idx = CategoryMap[category];
            if (controllers[idx] == null)
            {
                return;
            }
            controllers[idx].PlayRandom(parameter);
        }

        public void PlayRoundTrip(LaserLightCategory category, LaserLightRoundTripParameter parameter)
        {
            int idx = CategoryMap[category];
            if (controllers[idx] == null)
            {
                return;
            }
            controllers[idx].PlayRoundTrip(parameter);
        }

        public void Pause(LaserLightCategory category)
        {
            int idx = CategoryMap[category];
            if (controllers[idx] == null)
            {
                return;
            }
            controllers[idx].Pause();
        }

        public void Resume(LaserLightCategory category)
        {
            int idx = CategoryMap[category];
            if (controllers[idx] == null)
            {
                return;
            }
            controllers[idx].Resume();
        }

        public void Stop(LaserLightCategory category, int fadeOutTime)
        {
            int idx = CategoryMap[category];
            if (controllers[idx] == null)
            {
                return;
            }
            controllers[idx].Stop(fadeOutTime);
        }

        private void Awake()
        {
            CreateLightInstance();
        }

        private void CreateLightInstance()
        {
            controllers = new LaserLightController[presetPrefabs.Length];
            for (var i = 0; i < presetPrefabs.Length; ++i)
            {
                LaserLightController prefab = presetPrefabs[i];
                // Skipping leaves controllers[i] null, which each public method checks for.
                if(prefab == null) continue;
                LaserLightController instance = Instantiate(prefab);
                // Setup runs right after instantiation, so every controller is prepared before any
                // Play call routes to it.
                instance.Setup();
                controllers[i] = instance;
            }
        }
    }
}
