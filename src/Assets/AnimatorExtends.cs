/*
 * Reads an Animator's playback time from the first root playable of its playable graph, or zero
 * when that graph has none.
 */
using UnityEngine;

/// <summary>
/// AnimatorのExtends
/// </summary>
public static class AnimatorExtends
{
    /// <summary>
    /// アニメーションの再生時間を取得する
    /// </summary>
    public static float GetTime( this Animator animator )
    {
        if( animator.playableGraph.rootPlayableCount <= 0 ) { return 0.0f; }
        return ( float )animator.playableGraph.GetRootPlayable( 0 ).time;
    }
}
