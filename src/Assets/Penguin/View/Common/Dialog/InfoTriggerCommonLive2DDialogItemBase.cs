/*
 * Shows a Live2D idol, rendered by a dedicated camera into a screen-sized RenderTexture displayed
 * by a RawImage, followed by a message frame that grows open. OnCreate looks up the child objects,
 * wires the texture between camera and image and collapses the frame to zero height. Subclasses
 * must call SetupIdolModel and set the event groups before StartAnimation. StartAnimation fades
 * the image in, starts the waiting motion and schedules the target motion, the skip button and a
 * sound effect. When the motion ends or skip is clicked, the message frame opens, and its
 * completion releases the completer. OnOpen and OnClose hide and restore the scene's own Live2D.
 */
using Jackpot;
using Jigbox.Components;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Live2D;
using UnityEngine;
using UnityEngine.UI;
using Jigbox.Tween;

namespace Penguin.View.Common.Dialog
{
public abstract class InfoTriggerCommonLive2DDialogItemBase : InfoTriggerDialogItemBase
{
    private static readonly string SkipButtonHierarchy = "SkipButton";
    private static readonly string MessageFrameHierarchy = "MessageCanvas/MessageFrame";
    private static readonly string MessageHierarchy = "MessageCanvas/MessageFrame/Message";
    private static readonly string CanvasHierarchy = "Live2DCanvas";
    private static readonly string ImageHierarchy = "Live2DCanvas/Image";
    private static readonly string CameraHierarchy = "Live2DCamera";
    /// <summary>
    /// Applied after the offset has been scaled by IdolScale, so it is a fixed shift of 289 units
    /// down in camera space.
    /// </summary>
    private static readonly Vector3 IdolPosition = Vector3.down * 289f;
    private static readonly float IdolScale = 64f;
    private static readonly float SkipTime = 1f;

    private RectTransform live2DCanvasTransform;
    private Camera idolCamera;
    private RawImage idolImage;
    private Transform messageFrame;
    private TextView message;

    private SimpleButton skipButton;

    private IdolModel idolModel;
    private RenderTexture texture;
    /// <summary>
    /// Only the alpha of this colour changes, through the fade tween or ResetIdolImageColor, and
    /// each change is copied into idolImage.color.
    /// </summary>
    private Color color = UIColor.ColorType.Clear.GetColor();

    private TweenSingle tween = new TweenSingle();
    private TweenSingle messageTween = new TweenSingle();
    private EventGroup eventGroup;
    private EventGroup waitEventGroup;

    private ILive2DEntryPoint entryPoint;
    private bool hideSceneLive2D;
    /// <summary>
    /// Holds the completion callback given to the Completer in StartAnimation; it is invoked only
    /// once the message animation finishes.
    /// </summary>
    private System.Action animCompleter;
    private IScheduler playScheduler;
    private IScheduler skipScheduler;
    private IScheduler seScheduler;

    protected InfoTriggerCommonLive2DDialogItemBase() : base() { }

    /// <summary>
    /// Delays the target motion, and the skip button appears SkipTime seconds after it.
    /// </summary>
    protected virtual float TargetEventGroupDelay { get { return 0f; } }
    protected virtual float MessageFramePosYBase { get { return 128f; } }
    protected virtual float BackgroundEffectSEDelay { get { return 0f; } }
    protected virtual bool UseSkipButton { get { return true; } }
    protected virtual string Message { get { return string.Empty; } }

    protected EventGroup TargetEventGroup { get { return eventGroup; } set { eventGroup = value; } }
    protected EventGroup WaitEventGroup { get { return waitEventGroup; } set { waitEventGroup = value; } }
    protected IdolModel IdolModel { get { return idolModel; } }

    public override void OnCreate()
    {
        live2DCanvasTransform = transform.Find(InfoTriggerCommonLive2DDialogItemBase.CanvasHierarchy).GetComponent<RectTransform>();
        idolCamera = transform.Find(InfoTriggerCommonLive2DDialogItemBase.CameraHierarchy).GetComponent<Camera>();
        idolImage = transform.Find(InfoTriggerCommonLive2DDialogItemBase.ImageHierarchy).GetComponent<RawImage>();
        messageFrame = transform.Find(InfoTriggerCommonLive2DDialogItemBase.MessageFrameHierarchy);
        message = transform.Find(InfoTriggerCommonLive2DDialogItemBase.MessageHierarchy).GetComponent<TextView>();
        if (UseSkipButton)
        {
            skipButton = transform.Find(InfoTriggerCommonLive2DDialogItemBase.SkipButtonHierarchy).GetComponent<SimpleButton>();
        }

        // The camera renders into this texture and the RawImage displays it, with no depth buffer;
        // OnFinish destroys it, so OnCreate must run again before another use.
        texture = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
        idolCamera.targetTexture = texture;
        idolImage.texture = texture;
        idolImage.color = color;

        live2DCanvasTransform.offsetMin = Vector2.zero;
        live2DCanvasTransform.offsetMax = Vector2.one;
        live2DCanvasTransform.anchorMin = Vector2.zero;
        live2DCanvasTransform.anchorMax = Vector2.one;

        // The entry point is looked up at most once and may stay null, which is why OnOpen and
        // OnClose check it.
        if (entryPoint == null)
        {
            var s = ViewUtility.GetCurrentEntryPoint();
            if (s != null)
            {
                entryPoint = s.gameObject.GetComponent<ILive2DEntryPoint>();
            }
        }
        // Cleared so that OnClose re-enables the scene's Live2D only if this item's OnOpen turned
        // it off.
        hideSceneLive2D = false;

        message.Text = Message;
        RectTransform frameTransform = messageFrame.transform as RectTransform;
        // The frame is anchored to the bottom edge and stretched across it, and a zero Y scale
        // hides it until ShowMessageAnimation grows it.
        frameTransform.pivot = new Vector2(0.5f, 0.5f);
        frameTransform.anchorMin = new Vector2(0, 0);
        frameTransform.anchorMax = new Vector2(1, 0);
        messageFrame.localScale = new Vector3(1, 0, 1);
        if (UseSkipButton)
        {
            // A click ends the motion early through the same handler the model's motion end uses;
            // the button stays hidden until skipScheduler fires.
            skipButton.AddEvent(InputEventType.OnClick, OnMotionEnd);
            skipButton.gameObject.SetActive(false);
        }
    }

    public override void OnOpen()
    {
        if (entryPoint != null && entryPoint.IsLive2DActive)
        {
            entryPoint.SetLive2DActive(false);
            hideSceneLive2D = true;
        }
    }

    public override void OnClose()
    {
        if (entryPoint != null && hideSceneLive2D)
        {
            entryPoint.SetLive2DActive(true);
        }
    }

    public override ICompleter StartAnimation()
    {
        return new Completer(complete =>
        {
            animCompleter = complete;
            tween.Kill();
            tween = new TweenSingle();
            tween.Begin = 0f;
            tween.Final = 1f;
            tween.Duration = 0.1f;
            // Unity's overloaded null check stops a tween that outlives a destroyed item from
            // touching its image.
            tween.OnUpdate(c =>
            {
                if (this != null)
                {
                    color.a = c.Value;
                    idolImage.color = color;
                }
            });
            tween.Start();

            // OnMotionEnd removes this handler itself, so a skip click followed by the real motion
            // end opens the message only once.
            idolModel.OnMotionEnd += OnMotionEnd;
            idolModel.SetWaiting(waitEventGroup);
            playScheduler = Scheduler.DelaySeconds(TargetEventGroupDelay, ()=>{
                idolModel.Play(eventGroup);
            });
            // With the default delay of 0, the motion starts at once and the skip button appears
            // after 1 second.
            skipScheduler = Scheduler.DelaySeconds(TargetEventGroupDelay + InfoTriggerCommonLive2DDialogItemBase.SkipTime, () =>
            {
                if (skipButton != null)
                {
                    skipButton.gameObject.SetActive(true);
                }
            });
            seScheduler = Scheduler.DelaySeconds(BackgroundEffectSEDelay, ()=>{
                Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonContentIdolBackgroundEffect));
            });
        });
    }

    protected override void OnFinish()
    {
        // Clears pending schedulers so none fire after the item has finished, then stops the voice
        // if a motion is still playing, stops the effect sound and frees the texture.
        if (playScheduler != null)
        {
            playScheduler.Finish();
            playScheduler = null;
        }
        if (skipScheduler != null)
        {
            skipScheduler.Finish();
            skipScheduler = null;
        }
        if (seScheduler != null)
        {
            seScheduler.Finish();
            seScheduler = null;
        }
        // idolModel is dereferenced unconditionally, so SetupIdolModel must have been called.
        if (idolModel.IsPlayingAnyMotion)
        {
            Sound.Instance.Stop(SoundCategory.Vox, false);
        }
        Sound.Instance.Stop(SoundDM.GetCueInfo(SoundEvent.CommonContentIdolBackgroundEffect), false);
        Object.Destroy(texture);
        texture = null;
    }

    protected void SetupIdolModel(IdolModel im)
    {
        idolModel = im;
        idolModel.SetLayer(LayerMask.NameToLayer("Live2D"), null);
        // Parents the model under the camera, keeping local values, so it is positioned in the
        // camera's space and drawn only into the texture.
        idolModel.transform.SetParent(idolCamera.transform, false);
        // Example: an offset of (1, 2) with scale 0.5 gives a position of (64, 2*64-289 = -161)
        // and a scale of 32.
        var od = Live2DDM.GetUISceneOffsetTransform(idolModel.IdolId);
        idolModel.transform.localPosition = new Vector3(od.X, od.Y, 0f);
        idolModel.transform.localScale = Vector3.one * od.Scale;
        idolModel.transform.localPosition *= InfoTriggerCommonLive2DDialogItemBase.IdolScale; 
        idolModel.transform.localPosition += InfoTriggerCommonLive2DDialogItemBase.IdolPosition;
        idolModel.transform.localScale *= InfoTriggerCommonLive2DDialogItemBase.IdolScale;
    }

    protected void ResetIdolImageColor()
    {
        // Makes the image fully opaque at once, without waiting for the fade tween.
        color.a = 1f;
        idolImage.color = color;
    }

    protected void ShowMessageAnimation()
    {
        messageTween.Kill();
        messageTween = new TweenSingle();
        messageTween.Begin = 0f;
        messageTween.Final = 1f;
        messageTween.Duration = 0.2f;
        messageTween.OnStart(t =>
        {
            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonGetContentShowMessage));
            RectTransform tra = messageFrame.transform as RectTransform;
            // With the pivot at the centre, half the height plus the base puts the bottom edge at
            // the base. For example, a height of 200 and a base of 128 give y = 228, so the frame
            // spans 128 to 328.
            tra.anchoredPosition = new Vector2(0f, tra.sizeDelta.y / 2f + this.MessageFramePosYBase);
        });
        messageTween.OnUpdate(t =>
        {
            // Scaling about the centre pivot makes the frame open outward from its middle.
            messageFrame.localScale = new Vector3(1f, t.Value, 1f);
        });
        messageTween.OnComplete(OnMessageAnimationEnd);
        messageTween.Start();
    }

    protected void HideMessageFrame()
    {
        messageFrame.gameObject.SetActive(false);
    }

    protected virtual void OnMotionEnd()
    {
        if (skipButton != null)
        {
            skipButton.gameObject.SetActive(false);
        }
        // Unsubscribes so a later motion end cannot restart the message animation.
        idolModel.OnMotionEnd -= OnMotionEnd;
        ShowMessageAnimation();
    }

    protected virtual void OnMessageAnimationEnd(ITween<float> t)
    {
        if (playScheduler != null)
        {
            playScheduler.Finish();
            playScheduler = null;
        }
        if (skipScheduler != null)
        {
            skipScheduler.Finish();
            skipScheduler = null;
        }
        if (seScheduler != null)
        {
            seScheduler.Finish();
            seScheduler = null;
        }
        // Forces full height in case the last update stopped short of 1.
        messageFrame.localScale = Vector3.one;
        // Finishes the ICompleter returned by StartAnimation.
        animCompleter.NullSafeInvoke();
    }
}
}
