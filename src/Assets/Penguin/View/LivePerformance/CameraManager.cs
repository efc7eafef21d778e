/*
 * Manages the live scene's cameras. Awake sizes the orthographic background and overlay cameras to
 * the screen and sets the perspective field of view. It then routes the perspective and mirroring
 * cameras into half-resolution render textures shown on two screen quads. ZoomOut runs two tweens
 * over the given milliseconds: one widens the orthographic size from 3× to 5× the aspect ratio
 * factor, and one moves the perspective cameras from a begin pose to an end pose along
 * zoomOutCurve. Update renders the perspective cameras on even frames and advances the collected
 * effect particles on odd frames. Particles only advance after CollectEffectParticles has supplied
 * both effect managers.
 */
using UnityEngine;
using Jigbox.Tween;

namespace Penguin.View.LivePerformance {
    public class CameraManager : MonoBehaviour {

        static readonly string EffectLayerName = "Default";
        static readonly float DefaultPerspectiveFOV = 60f;

        [SerializeField]
        Camera bgCamera;

        [SerializeField]
        Camera perspectiveCamera;

        [SerializeField]
        Camera mirroringCamera;

        [SerializeField]
        Camera perspectiveBackgroundCamera;

        [SerializeField]
        Camera overlayEffectCamera;

        [SerializeField]
        AnimationCurve zoomOutCurve;

        [SerializeField]
        Vector3 perspectiveBeginPosition;

        [SerializeField]
        Vector3 perspectiveEndPosition;

        [SerializeField]
        Vector3 perspectiveBeginRotation;

        [SerializeField]
        Vector3 perspectiveEndRotation;

        [SerializeField]
        MeshRenderer effectScreenRenderer;

        [SerializeField]
        MeshRenderer effectScreenMirroringRenderer;

        /// <summary>
        /// Created in Awake at half screen size with a 16-bit depth buffer.
        /// </summary>
        RenderTexture effectScreenTexture;
        RenderTexture effectScreenMirroringTexture;

        NoteEffectManager noteEffectManager;
        AmbientEffectManager ambientEffectManager;
        /// <summary>
        /// Time accumulated since the last particle simulation; reset to 0 each time it is spent.
        /// </summary>
        float particleDeltaTime;
        
        bool isPaused;
        
        [SerializeField]
        Camera foreFrontCamera;
        
        [SerializeField]
        Camera semiFrontCamera;

        public Camera BgCamera {
            get {
                return bgCamera;
            }
        }

        public void ZoomOut( int duration, System.Action callback) {
            float ratio = Penguin.DM.LiveLogicDM.GetFreeAspectCameraSizeRatio(Screen.width, Screen.height);
            // Example: a ratio of 1.2 takes the size from 3.6 to 6.0. Awake had set 5 × ratio, so
            // the first tween update snaps in closer before widening.
            float orthoBeforeSize = 3f * ratio;
            float orthoAfterSize = 5f * ratio;

            // Duration is in ms; 4000 gives a 4 s tween of t from 0 to 1.
            ITween<float> orthoTween = new TweenSingle().FromTo( 0,1, duration / 1000f );
            orthoTween.OnUpdate((t) => {
                bgCamera.orthographicSize = Mathf.Lerp(orthoBeforeSize, orthoAfterSize, zoomOutCurve.Evaluate(t.Value));
                Vector3 pos = bgCamera.transform.localPosition;
                // The screen quads follow the background camera's x and y but keep their own z.
                pos.z = effectScreenRenderer.transform.localPosition.z;
                effectScreenRenderer.transform.localPosition = effectScreenMirroringRenderer.transform.localPosition = pos;

                overlayEffectCamera.orthographicSize = bgCamera.orthographicSize;

                // Scales the quads to fill the orthographic view. For example, size 5 on a
                // 1920×1080 screen gives a height of 10 and a width of 10 × 1920 / 1080 ≈ 17.78.
                float height = bgCamera.orthographicSize * 2;
                float width = height * Screen.width / Screen.height;
                Vector3 scale = new Vector3(width, height, 1);
                effectScreenRenderer.transform.localScale = effectScreenMirroringRenderer.transform.localScale = scale;
            });
            orthoTween.OnComplete((v) => {
                // 紙芝居の演出に重なるのでちょっと遅らせる
                const float DelayTimeSeconed = 0.5f;
                Jackpot.Scheduler.DelaySeconds(DelayTimeSeconed, callback);
            });
            orthoTween.Start();

            float perspectiveBeginZ = -4f;
            float perspectiveEndZ = -10f;
            ITween<float> perspectiveTween = new TweenSingle().FromTo( 0,1, duration / 1000f );
            perspectiveTween.OnUpdate((t) => {
                float value = zoomOutCurve.Evaluate(t.Value);
                // position
                Vector3 position = Vector3.Lerp(perspectiveBeginPosition, perspectiveEndPosition, value);
                // All three perspective cameras share one position and rotation so their images
                // line up.
                mirroringCamera.transform.position = perspectiveBackgroundCamera.transform.position = perspectiveCamera.transform.position = position;

                // rotation
                Quaternion beforeRotation = Quaternion.Euler(perspectiveBeginRotation);
                Quaternion afterRotation = Quaternion.Euler(perspectiveEndRotation);
                // Slerp blends the two orientations along the shortest rotation instead of lerping
                // Euler angles one by one.
                Quaternion rotation = Quaternion.Slerp(beforeRotation, afterRotation, value);
                mirroringCamera.transform.rotation = perspectiveBackgroundCamera.transform.rotation = perspectiveCamera.transform.rotation = rotation;
            });
            perspectiveTween.Start();
        }

        /// <summary>
        /// AmbientEffectManager.CollectParticles reads its strong animator, so its assets must
        /// already be loaded. Once both managers are stored, Update starts simulating particles.
        /// </summary>
        public void CollectEffectParticles(NoteEffectManager noteEffectManager, AmbientEffectManager ambientEffectManager)
        {
            this.noteEffectManager = noteEffectManager;
            this.ambientEffectManager = ambientEffectManager;
            
            noteEffectManager.CollectParticles();
            ambientEffectManager.CollectParticles();
        }
        
        public void Pause()
        {
            // While paused, Update returns early. Cameras keep their last enabled state, no time
            // accumulates and no particles advance, so time spent paused is never simulated later.
            this.isPaused = true;
        }
        
        public void Resume()
        {
            this.isPaused = false;
        }
        
        // オーバーレイの演出を表示する
        public void ShowOverlayEffect()
        {
            // CountDownController turns this on when the countdown starts and off when it ends.
            overlayEffectCamera.enabled = true;
        }
        
        public void HideOverlayEffect()
        {
            overlayEffectCamera.enabled = false;
        }

        /// <summary>
        /// Either camera may be null if its canvas has no Camera child, hence the checks.
        /// </summary>
        public void DisableDialogCamera()
        {
            if (null != foreFrontCamera)
            {
                foreFrontCamera.enabled = false;    
            }

            if (null != semiFrontCamera)
            {
                semiFrontCamera.enabled = false;    
            }
        }
        
        public void EnableDialogCamera()
        {
            if (null != foreFrontCamera)
            {
                foreFrontCamera.enabled = true;
            }
            
            if (null != semiFrontCamera)
            {
                semiFrontCamera.enabled = true;
            }
        }

        void Awake() {
            // The same field of view is copied to the mirroring and background perspective cameras
            // further down so all three match.
            this.perspectiveCamera.fieldOfView = Penguin.DM.LiveLogicDM.GetFreeAspectFOV(Screen.width, Screen.height);
            
            float ratio = Penguin.DM.LiveLogicDM.GetFreeAspectCameraSizeRatio(Screen.width, Screen.height);
            float size = 5f * ratio;
            bgCamera.orthographicSize = size;
            overlayEffectCamera.orthographicSize = size;
            
            // Half resolution; 1920×1080 gives 960×540 textures.
            int width = Screen.width / 2;
            int height = Screen.height / 2;

            // Half of one screen pixel in UV units (0.5 / 1920 ≈ 0.00026), passed to the
            // materials' offset properties.
            float textureRatio = 0.5f / Screen.width;
            float textureRatioY = 0.5f / Screen.height;
            
            effectScreenTexture = new RenderTexture(width, height, 16);
            effectScreenTexture.Create();
            perspectiveCamera.targetTexture = effectScreenTexture;

            effectScreenMirroringTexture = new RenderTexture(width, height, 16);
            effectScreenMirroringTexture.Create();
            mirroringCamera.targetTexture = effectScreenMirroringTexture;
            
            // sharedMaterial changes the material asset itself, so every renderer using that
            // material picks up these settings.
            effectScreenRenderer.sharedMaterial.mainTexture = effectScreenTexture;
            effectScreenRenderer.sharedMaterial.SetFloat("_TexcoordOffsetX", textureRatio);
            effectScreenRenderer.sharedMaterial.SetFloat("_TexcoordOffsetY", textureRatioY);
            effectScreenRenderer.sortingLayerName = "BackgroundUI";
            
            effectScreenMirroringRenderer.sharedMaterial.mainTexture = effectScreenMirroringTexture;
            effectScreenMirroringRenderer.sharedMaterial.SetFloat("_TexcoordOffsetX", textureRatio);
            effectScreenMirroringRenderer.sharedMaterial.SetFloat("_TexcoordOffsetY", textureRatioY);
            effectScreenMirroringRenderer.sortingLayerName = "BackgroundUI";
            
            perspectiveBackgroundCamera.fieldOfView = mirroringCamera.fieldOfView = perspectiveCamera.fieldOfView;

            // Requires both canvas types to exist in the scene when Awake runs.
            this.foreFrontCamera = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Canvas.ForefrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);
            this.semiFrontCamera = UnityEngine.Object.FindObjectOfType<Penguin.View.Common.Canvas.SemifrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);
        }

        void Update()
        {
            if (this.isPaused)
            {
                return;
            }

            // 空とエフェクトのカメラを1フレームおきに描画する
            perspectiveCamera.enabled = (Time.frameCount % 2 == 0);
            mirroringCamera.enabled = (Time.frameCount % 2 == 0);
            
            // Until CollectEffectParticles is called, only the camera alternation runs and no time
            // accumulates.
            if (noteEffectManager == null || ambientEffectManager == null)
            {
                return;
            }
            
            if (Time.frameCount % 2 == 1)
            {
                // 時間送りを評価してパーティクルの座標をセットする
                noteEffectManager.SimulateParticles(particleDeltaTime);
                ambientEffectManager.SimulateParticles(particleDeltaTime);
                // Each simulation covers the odd and even frame times since the previous one, so
                // particles advance at real speed while stepping every other frame.
                particleDeltaTime = 0;
            }
            
            particleDeltaTime += Time.deltaTime;
        }
    }
}
