/*
 * On start, scales this object by the ratio of the parent CanvasScaler's canvas rect to a 1136×640
 * reference on the matched axis. It does nothing unless the scaler uses ScaleWithScreenSize with
 * MatchWidthOrHeight.
 */
using UnityEngine;
using UnityEngine.UI;
using Penguin.View;

namespace Penguin.View.Graphic
{
    public class ScreenReverseScaler : ViewBase
    {
        private static readonly Vector2 TargetScreenSize = new Vector2(
            1136f,
            640f
            );

        public ScreenReverseScaler() {}

        protected override void OnStart()
        {
            var scaler = GetComponentInParent<CanvasScaler>();
            if (scaler == null || scaler.uiScaleMode != CanvasScaler.ScaleMode.ScaleWithScreenSize || scaler.screenMatchMode != CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
            {
                return;
            }

            var rect = (RectTransform)scaler.transform;
            // 縦を合わせる
            if (scaler.matchWidthOrHeight == 0)
            {
                // Example: a canvas rect height of 720 gives a uniform scale of 720 / 640 = 1.125.
                transform.localScale = Vector3.one * (rect.rect.height / TargetScreenSize.y);
            }
            // 横を合わせる
            else if (scaler.matchWidthOrHeight == 1)
            {
                transform.localScale = Vector3.one * (rect.rect.width / TargetScreenSize.x);
            }
            else
            {
                // Match values between 0 and 1 are only logged, and the scale is left unchanged.
                PeLogger.Error(string.Format("Canvas scalerのMatchWidthOrHeightが1もしくは0ではありません。 {0}", scaler.matchWidthOrHeight));
            }
        }
    }
}
