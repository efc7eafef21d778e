/*
 * Drives a CanvasGroup through a timed fade: after Begin, each OnUpdate advances a small state
 * machine from fade-in to hold to fade-out, and finally hides the group's GameObject. One float
 * accumulator, deltatime, is shared by the timed phases and reset to zero at every phase change.
 * An optional callback fires as each of the three timed phases ends. With the constants shown, a
 * full run lasts about two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Jigbox.Components;
using Penguin.Extends;
using System;

namespace Penguin.View.InfoTrigger
{
public class InfoTriggerFade : ViewBase
{
    /// <summary>
    /// None is the idle state: OnUpdate does nothing until Begin moves to FadeIn, and OnEnd returns
    /// here.
    /// </summary>
    private enum State
    {
        None,
        FadeIn,
        Hold,
        FadeOut,
        FadeEnd,
    }
    private const float FadeInTime = 0.5f;
    private const float HoldTime = 1f;
    private const float FadeOutTime = 0.5f;
    [SerializeField] private CanvasGroup group;
    private State state;
    private float deltatime;

    private System.Action onFadeInEnd;
    private System.Action onHoldEnd;
    private System.Action onFadeOutEnd;
    
    /// <summary>
    /// Starts from alpha 0; the fade itself only advances on the following OnUpdate calls.
    /// </summary>
    public void Begin()
    {
        group.alpha = 0f;
        state = State.FadeIn;
    }

    public void SetCallbacks(System.Action onFadeInEnd = null, System.Action onHoldEnd = null, System.Action onFadeOutEnd = null)
    {
        this.onFadeInEnd = onFadeInEnd;
        this.onHoldEnd = onHoldEnd;
        this.onFadeOutEnd = onFadeOutEnd;
    }

    protected override void OnUpdate()
    {
        switch (state)
        {
            case State.FadeIn:
                FadeIn();
                break;
            case State.Hold:
                Hold();
                break;
            case State.FadeOut:
                FadeOut();
                break;
            case State.FadeEnd:
                OnEnd();
                break;
            default:
                break;
        }
    }

    private void FadeIn()
    {
        deltatime += Time.deltaTime;
        // Alpha rises linearly with elapsed time: 0.25 s into a 0.5 s fade gives 0.5, and the
        // clamp keeps an overshooting frame at 1.
        group.alpha = Mathf.Clamp01(deltatime / InfoTriggerFade.FadeInTime);
        if (deltatime >= InfoTriggerFade.FadeInTime)
        {
            onFadeInEnd.NullSafeInvoke();
            // Alpha is pinned to 1 after the callback runs, whatever the callback did to it.
            group.alpha = 1f;
            deltatime = 0f;
            state = State.Hold;
        }
    }

    private void Hold()
    {
        deltatime += Time.deltaTime;
        if (deltatime >= InfoTriggerFade.HoldTime)
        {
            onHoldEnd.NullSafeInvoke();
            deltatime = 0f;
            state = State.FadeOut;
        }
    }

    private void FadeOut()
    {
        deltatime += Time.deltaTime;
        group.alpha = Mathf.Clamp01(1f - deltatime / InfoTriggerFade.FadeInTime);
        if (deltatime >= InfoTriggerFade.FadeOutTime)
        {
            onFadeOutEnd.NullSafeInvoke();
            deltatime = 0f;
            state = State.FadeEnd;
        }
    }

    private void OnEnd()
    {
        group.gameObject.SetActive(false);
        state = State.None;
    }
}
}
