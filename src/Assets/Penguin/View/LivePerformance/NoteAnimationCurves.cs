using UnityEngine;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ノーツが判定ラインまで動くときの位置と大きさの変化です(0から1の割合)
    /// </summary>
    public class NoteAnimationCurves : ScriptableObject
    {
        public AnimationCurve PositionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        public AnimationCurve ScaleCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    }
}
