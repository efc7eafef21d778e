/*
 * Asset data holding named penlight motions, each as three animation curves over X, Y and Z that
 * Cyalume samples into its angle tables.
 */
using System;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class CyalumeModel : ScriptableObject
    {
        [Serializable]
        public class CyalumeMotion
        {
            public string Name;
            public AnimationCurve X;
            public AnimationCurve Y;
            public AnimationCurve Z;
        }

        public CyalumeMotion[] CyalumeMotions;
    }
}
