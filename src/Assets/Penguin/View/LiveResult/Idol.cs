/*
 * Loads the leader idol texture and places the image using the scale, rotation and offset from the
 * leader info. It then slides the image in and out with tweens between three stored positions.
 * OnStart records the resting position from the current local position and derives the start and
 * slide-out positions from it. SetupPosition, run from LoadAssets, shifts the transform and all
 * three positions by the same rotated offset. Either call order gives the same target position,
 * because OnStart reads the already shifted transform.
 */
using Jigbox.Tween;
using Penguin.AsyncRunner;
using Penguin.DM.Dbapi;
using UnityEngine;
using Penguin.DM;
using Penguin.Loader;
using UnityEngine.UI;

namespace Penguin.View.LiveResult
{
    public class Idol : ViewBase, IUIAnimation
    {
        /// <summary>
        /// Slide-in duration in seconds; slide-out takes twice as long.
        /// </summary>
        private readonly static float SlideInAnimationDuration = 0.25f;
        private readonly static float SlideOutAnimationDuration = 0.5f;

        [SerializeField]
        private RawImage rawImage;

        private Vector3 targetPos;
        private Vector3 sourcePos;
        private Vector3 slideOutTargetPos;
        
        private LiveResultDM.LeaderIdolInfo leaderInfo;

        public IAsyncOperation LoadAssets()
        {
            leaderInfo = LiveResultDM.GetLeaderIdolInfo();
            SetupPosition();

            return AssetLoader.LoadAsync<Texture2D>(leaderInfo.AssetPath, tex =>
               {
                   // A failed load leaves whatever texture the RawImage already had.
                   if (tex == null)
                   {
                       return;
                   }

                   rawImage.texture = tex;
               });
        }

        public ICompleter PlayShowAnimation()
        {
            return new Completer(complete =>
            {
                var tween = new TweenVector3();
                tween.EasingType = EasingType.EaseOut;
                tween.Begin = this.sourcePos;
                tween.Final = targetPos;
                tween.Duration = SlideInAnimationDuration;
                // Each tween step writes straight to localPosition; there is no separate animation
                // component.
                tween.OnUpdate(e => this.UpdatePosition(e.Value));
                tween.OnComplete(e => { complete(); });
                tween.Start();
            });
        }

        public ICompleter PlayHideAnimation()
        {
            return new Completer(complete =>
            {
                var tween = new TweenVector3();
                tween.EasingType = EasingType.EaseOut;
                tween.Begin = this.targetPos;
                tween.Final = slideOutTargetPos;
                tween.Duration = SlideOutAnimationDuration;
                tween.OnUpdate(e => this.UpdatePosition(e.Value));
                tween.OnComplete(e => { complete(); });
                tween.Start();
            });
        }

        protected override void OnStart()
        {
            base.OnStart();

            this.targetPos = this.transform.localPosition;
            // The slide-in starts 100 units left of rest, and the slide-out ends 1200 units left,
            // moving the image off to the left.
            this.sourcePos = this.targetPos + new Vector3(-100.0f, 0.0f, 0.0f);
            this.slideOutTargetPos = this.targetPos + new Vector3(-1200.0f, 0.0f, 0.0f);
        }

        private void UpdatePosition(Vector3 pos)
        {
            this.transform.localPosition = pos;
        }

        private void SetupPosition()
        {
            float scale = leaderInfo.Scale;
            float rot = leaderInfo.RotationDegree;
            float offsetX = leaderInfo.OffsetX;
            float offsetY = leaderInfo.OffsetY;

            // Rotation about the Z axis, so the image turns in the screen plane.
            var rotation = Quaternion.AngleAxis(rot, Vector3.forward);

            // update scale
            this.transform.localScale = new Vector3(this.transform.localScale.x * scale, this.transform.localScale.y * scale, 1f);

            // update rotation
            this.transform.rotation = rotation;

            // offsetに一旦位置を合わせてから回転する
            Vector3 dirVec = new Vector3(offsetX, offsetY, 0.0f);
            // The offset is scaled like the image. Offset (10,20) at scale 2 becomes (20,40), and
            // a 90 degree rotation then turns it into (-40,20).
            dirVec.x *= scale;
            dirVec.y *= scale;
            dirVec.z *= scale;
            
            dirVec = rotation * dirVec;
            this.transform.localPosition += dirVec;
            this.targetPos += dirVec;
            this.sourcePos += dirVec;
            this.slideOutTargetPos += dirVec;
        }
    }
}
