/*
 * Draws a tap effect at the first touch on the forefront UI canvas, using a ring of five pooled
 * particle instances so a new tap can start while earlier ones fade. Initialize builds one
 * TapEffect under the forefront canvas's parent, points it at that canvas's camera, starts the
 * async prefab load and creates the static IsShowEffect switch, whose changes reach
 * OnUpdateShowEffect. Each frame, once the pool exists, OnUpdate samples the first touch into the
 * static TouchPhase helper. Only while IsShowEffect is true does UpdateEffect then tick every
 * pooled instance, take the next slot on a new press, move it with the finger and show or hide it.
 */
using UnityEngine;
using Jackpot;
using Penguin.Loader;
using Penguin.View.Common.Canvas;

namespace Penguin.View.Common.Effect
{
    public class TapEffect : ViewBase
    {
        /// <summary>
        /// Static per-frame snapshot of the first touch only; UpdateTouch refreshes it once per
        /// frame from TapEffect.OnUpdate, and the nested name hides UnityEngine.TouchPhase, so the
        /// real phases are written fully qualified.
        /// </summary>
        private static class TouchPhase
        {
            private static bool isPressDown;
            private static bool isPress;
            private static bool isPressUp;
            private static Vector3 inputPosition;

            public static void UpdateTouch()
            {
                if (Input.touchCount == 0)
                {
                    // With no touches every flag clears, but the last position is kept.
                    isPress = isPressUp = isPressDown = false;
                    return;
                }

                var touch = Input.GetTouch(0);

                isPressDown = touch.phase == UnityEngine.TouchPhase.Began;
                isPressUp = touch.phase == UnityEngine.TouchPhase.Ended;
                // A Canceled phase matches none of these, so all three flags are false and
                // IsNoTouch reports true, the same as no touch at all.
                isPress = touch.phase == UnityEngine.TouchPhase.Moved || touch.phase == UnityEngine.TouchPhase.Stationary;

                var v = touch.position;
                inputPosition = new Vector3(v.x, v.y);
            }

            public static bool IsMultiTouch()
            {
                return Input.touchCount > 1;
            }

            public static bool IsPressDown()
            {
                return isPressDown;
            }

            public static bool IsPressUp()
            {
                return isPressUp;
            }

            public static bool IsPress()
            {
                return isPress;
            }

            public static Vector3 GetInputPosition()
            {
                return inputPosition;
            }

            public static bool IsNoTouch()
            {
                return !isPressDown && !isPressUp && !isPress;
            }
        }

        /// <summary>
        /// Static on/off switch created by Initialize; the effect only updates while its value is
        /// true, and switching it to false hides every pooled instance.
        /// </summary>
        public static BindableObject<bool> IsShowEffect;

        /// <summary>
        /// Seconds between Hide and deactivation, so stopped particles have time to fade out.
        /// </summary>
        private static readonly float HideTime = 0.5f;
        private static readonly int PoolSize = 5;
        private static readonly int MaxSortingOrder = 10;

        private Camera forefrontCamera;

        /// <summary>
        /// Ring index into effectPool; -1 after Setup means no press has taken a slot yet.
        /// </summary>
        private int currentUsePool;
        private TapEffectObject[] effectPool;
        /// <summary>
        /// True from the press that showed the current slot until the release that hides it.
        /// </summary>
        private bool isPressDown;

        public static void Initialize()
        {
            var canvas = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Canvas.GetComponent<UnityEngine.Canvas>();
            var canvasRoot = canvas.transform.parent;

            // An existing TapEffect under the canvas root makes Initialize return early, so it can
            // be called more than once.
            if (canvasRoot.Find("TapEffect") != null)
            {
                return;
            }

            var gameObject = new GameObject("TapEffect");
            var tap = gameObject.AddComponent<TapEffect>();
            tap.SetCamera(canvas.worldCamera);
            tap.LoadEffect();
            gameObject.transform.SetParent(canvasRoot, false);

            IsShowEffect = new BindableObject<bool>(false);
            IsShowEffect.Bind((s, evt) => tap.OnUpdateShowEffect(evt.NewValue));
        }

        protected override void OnUpdate()
        {
            // Nothing runs until the async prefab load has built the pool, touch sampling
            // included.
            if (effectPool == null)
            {
                return;
            }

            TouchPhase.UpdateTouch();

            if (!IsShowEffect.Value)
            {
                return;
            }

            UpdateEffect();
        }

        void SetCamera(Camera camera)
        {
            forefrontCamera = camera;
        }

        void LoadEffect()
        {
            AssetLoader.LoadAsync<GameObject>("Default/Prefabs/Effects/Common/Prefabs/02110100", prefab =>
            {
                Setup(prefab);
            });
        }

        void Setup(GameObject prefab)
        {
            // A failed load leaves effectPool null, which keeps OnUpdate doing nothing.
            if (prefab == null)
            {
                return;
            }

            effectPool = new TapEffectObject[PoolSize];
            for (var i = 0; i < effectPool.Length; i++)
            {
                effectPool[i] = new TapEffectObject(prefab, transform);
            }

            currentUsePool = -1;
        }

        void UpdateEffect()
        {
            // エフェクト更新
            foreach (var effect in effectPool)
            {
                effect.OnUpdate();
            }

            // タッチイベント
            if (TouchPhase.IsPressDown() && !isPressDown)
            {
                currentUsePool++;
                if (currentUsePool >= PoolSize)
                {
                    currentUsePool = 0;
                }
            }

            // エフェクト再生
            if (currentUsePool == -1)
            {
                return;
            }

            // While the finger is down the current slot follows it; during a move with more than
            // one touch its position is left where it was.
            if (TouchPhase.IsPressDown() || TouchPhase.IsPress())
            {
                // TouchMove中なにかした時用
                if (TouchPhase.IsPress() && TouchPhase.IsMultiTouch())
                {
                    return;
                }
                // Adding forward gives the screen point a depth for ScreenToWorldPoint, one unit
                // in front of a camera facing +z.
                var inputPosition = TouchPhase.GetInputPosition() + forefrontCamera.transform.forward;
                var pos = forefrontCamera.ScreenToWorldPoint(inputPosition);
                effectPool[currentUsePool].Position = pos;
            }

            // 再生
            if (TouchPhase.IsPressDown() && !isPressDown)
            {
                isPressDown = true;
                effectPool[currentUsePool].Show();
            }

            // Release hides only the slot this press showed; a press that never reports Ended is
            // instead caught by TapEffectObject.OnUpdate once no touch remains.
            if (TouchPhase.IsPressUp() && isPressDown)
            {
                isPressDown = false;
                effectPool[currentUsePool].Hide();
            }
        }

        /// <summary>
        /// Only switching off acts. The pool index resets to 0 rather than -1, so the first press
        /// afterwards advances it to slot 1.
        /// </summary>
        void OnUpdateShowEffect(bool isShow)
        {
            if (isShow || effectPool == null)
            {
                return;
            }

            foreach (var effect in effectPool)
            {
                effect.HideImmediate();
            }

            currentUsePool = 0;
            isPressDown = false;
        }

        /// <summary>
        /// One pooled instance, in one of three states: hidden (isShow false), showing (isShow
        /// true, hideTimer 0) and fading (isShow true, hideTimer above 0).
        /// </summary>
        class TapEffectObject
        {
            private readonly GameObject effect;
            private readonly ParticleSystem[] particles;

            private bool isShow;
            private float hideTimer;

            public TapEffectObject(GameObject prefab, Transform parent)
            {
                effect = Instantiate(prefab);
                effect.transform.SetParent(parent, false);

                particles = effect.GetComponentsInChildren<ParticleSystem>();
                var layer = LayerMask.NameToLayer("UI");
                foreach (var particle in particles)
                {
                    particle.gameObject.layer = layer;
                    var renderer = particle.GetComponent<Renderer>();
                    renderer.sortingOrder = MaxSortingOrder;
                }

                effect.SetActive(false);
            }

            public Vector3 Position
            {
                set
                {
                    effect.transform.position = value;
                }
            }

            public void Show()
            {
                isShow = true;
                // Deactivating first makes the activation a fresh one even when the instance is
                // still visible from an earlier tap.
                if (effect.activeSelf)
                {
                    effect.SetActive(false);
                }

                effect.SetActive(true);
                hideTimer = 0f;
            }

            public void Hide()
            {
                // Stopping with the default behaviour ends emission but lets live particles
                // finish; isShow stays true so OnUpdate counts down HideTime before deactivating.
                foreach (var particle in particles)
                {
                    particle.Stop();
                }
                hideTimer = HideTime;
            }

            public void HideImmediate()
            {
                isShow = false;
                effect.SetActive(false);
                hideTimer = 0f;
            }

            public void OnUpdate()
            {
                if (!isShow)
                {
                    return;
                }

                // Example: after Hide the timer is 0.5, so at 60 frames per second the instance
                // deactivates about 30 frames later.
                if (hideTimer > 0f)
                {
                    hideTimer -= Time.deltaTime;
                    if (hideTimer <= 0f)
                    {
                        isShow = false;
                        effect.SetActive(false);
                    }
                }
                else
                {
                    // A shown instance with no touch at all hides itself, which covers a touch
                    // that ends without an Ended phase being seen, such as a cancel.
                    if (isShow && TouchPhase.IsNoTouch())
                    {
                        Hide();
                    }
                }
            }
        }
    }
}
