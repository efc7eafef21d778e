/*
 * Zoomed-in sub-scene for touching the idol. Loading it reports mission progress through
 * MissionDM. OnLoad and OnUnload are a matched pair: each switches the background controller's
 * mode, sets the Live2D camera's rotation and size, and then resets the model's motion and
 * position. BindEntryPoint must run before OnLoad because both lifecycle methods use the stored
 * entry point.
 */
using System;
using UnityEngine;
using Penguin.View.Common;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using Penguin.Extends;

namespace Penguin.View.Home
{
    public class IdolTouchZoom : SubSceneBase
    {
        [SerializeField]
        private Penguin.Extends.SimpleButton backButton;
        [SerializeField]
        private Camera live2dCamera;

        private EntryPoint entryPoint;

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
            backButton.AddEvent(Jigbox.Components.InputEventType.OnClick, e.Back);
        }

        public override Penguin.AsyncRunner.ICompleter LoadDM()
        {

            return new Penguin.AsyncRunner.Completer((Action c) =>
            {
                // ミッション進捗：ズームアップ
                MissionDM.SetClearIdolTouchZoom(c);
            });
        }

        public override void OnLoad()
        {
            entryPoint.GetBGController().Refresh(true);

            // Rolls the camera by -90 degrees and sets its half-height to 5 times the
            // height-to-width ratio; a 1080x1920 screen gives 5 * 1920 / 1080 ≈ 8.89.
            live2dCamera.gameObject.transform.localEulerAngles = Vector3.forward * -90.0f;
            live2dCamera.orthographicSize = 5.0f * Screen.height / Screen.width;
            entryPoint.ResetLive2DMotion();
            entryPoint.ResetLive2DPosition();

        }

        public override void OnUnload()
        {
            entryPoint.GetBGController().Refresh(false);

            live2dCamera.gameObject.transform.localEulerAngles = Vector3.zero;
            // Undoes exactly what OnLoad changed: no roll and the fixed orthographic size of 5.
            live2dCamera.orthographicSize = 5.0f;
            entryPoint.ResetLive2DMotion();
            entryPoint.ResetLive2DPosition();
        }
    }
}
