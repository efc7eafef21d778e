/*
 * Shows a tap effect and plays a tap sound at a screen point over the Live2D view, choosing
 * between a normal effect and a love-up effect. Initialize creates the component under a parent
 * and picks the camera that renders the Live2D layer. The load callback of LoadAssets fills the
 * effect instances, animators and particle arrays that Play reads, so Play must wait for that load
 * to finish. SetupEffect attaches each instance to this object and leaves it hidden until the
 * first Play, and disabling this component hides both again.
 */
using System.Linq;
using UnityEngine;

namespace Penguin.View.Common.Effect
{
    public class Live2DTouchEffect : ViewBase
    {
        GameObject loveUpEffect;
        Animator loveUpAnimator;
        ParticleSystem[] loveUpParticles;

        GameObject normalEffect;
        Animator normalAnimator;
        ParticleSystem[] normalParticles;

        Camera touchCamera;

        Penguin.DM.SoundCueInfo normalSe;
        Penguin.DM.SoundCueInfo loveUpSe;

        public static Live2DTouchEffect Initialize(Transform parent)
        {
            var gameObject = new GameObject("Live2DTouchEffect");
            var effect = gameObject.AddComponent<Live2DTouchEffect>();
            effect.transform.SetParent(parent, false);
            effect.transform.localPosition = new Vector3(0f, 0f, -3f);

            var mask = LayerMask.NameToLayer("Live2D");
            // NameToLayer gives a layer index and 1 << mask turns it into the culling-mask bit;
            // the first camera in Camera.allCameras with that bit set is used, or null if no
            // camera has it.
            effect.touchCamera = Camera.allCameras.FirstOrDefault(camera => (camera.cullingMask & (1 << mask)) != 0);

            effect.normalSe = Penguin.DM.HomeLive2DDM.CueInfoTapNormal;
            effect.loveUpSe = Penguin.DM.HomeLive2DDM.CueInfoTapAddLove;

            return effect;
        }

        public IAsyncOperation LoadAssets()
        {
            var fileNames = new string[]
            {
                "Effects/Home/Prefabs/04210100",
                "Effects/Home/Prefabs/04210200"
            };

            // The callback receives the prefabs in fileNames order, so index 0 becomes the love-up
            // effect and index 1 the normal effect.
            return Penguin.Loader.AssetLoader.LoadAllAsync<GameObject>(fileNames, prefabs =>
            {
                loveUpEffect = GameObject.Instantiate(prefabs[0]);
                normalEffect = GameObject.Instantiate(prefabs[1]);

                loveUpAnimator = loveUpEffect.GetComponent<Animator>();
                normalAnimator = normalEffect.GetComponent<Animator>();

                SetupEffect(loveUpEffect, out loveUpParticles);
                SetupEffect(normalEffect, out normalParticles);
            });
        }

        public void Play(Vector3 inputPosition, bool isLoveUp, int idolId, bool isVirticalMode = false)
        {
            // Adding the camera's forward vector gives the screen point a depth before conversion;
            // for a camera facing +z the input (x, y) becomes (x, y, 1), one unit in front of the
            // camera.
            var orthographicPosition = touchCamera.ScreenToWorldPoint(new Vector3(inputPosition.x, inputPosition.y, 0f) + touchCamera.transform.forward);

            string stateName;
            if (isLoveUp)
            {
                // loveUpParticlesの最後の要素は縦画面用
                loveUpParticles[loveUpParticles.Length - 1].gameObject.SetActive(isVirticalMode);

                // D2 pads the id to two digits: idol 7 plays state side07, while 123 gives
                // side123.
                stateName = $"side{idolId:D2}";
            }
            else
            {
                stateName = "on";
            }

            var animator = isLoveUp ? loveUpAnimator : normalAnimator;
            var effect = isLoveUp ? loveUpEffect : normalEffect;

            effect.transform.position = orthographicPosition;

            // A hidden effect is just switched on; an effect already in the same state instead
            // gets one extra particle per active system on top of its running ones, and in any
            // other state it is only restarted below.
            if (!effect.activeSelf)
            {
                effect.SetActive(true);
            }
            // まだ再生していないあるいは再生していても再生クォータ内にあるならReset再生
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
            {
                // 再生中のパーティクルにEmitを掛け合わせてパーティクルが強化されて見えるようにする
                var particles = isLoveUp ? loveUpParticles : normalParticles;
                foreach (var particle in particles)
                {
                    if (!particle.gameObject.activeSelf)
                    {
                        // The loop stops at the first inactive particle object, so systems after
                        // it in the array get no extra particle; for love-up outside vertical mode
                        // that is the last one.
                        break;
                    }

                    particle.Emit(1);
                }
            }

            // Normalized time 0 restarts the state from its first frame even when it is already
            // playing, which is how repeated taps replay the effect.
            animator.Play(stateName, 0, 0f);

            animator.speed = 1f;

            SingletonMonoBehaviour<Sound>.Instance.Play(isLoveUp ? loveUpSe : normalSe);
        }

        protected void OnDisable()
        {
            // 非表示時にEffectを非表示
            if (loveUpEffect != null)
            {
                loveUpEffect.SetActive(false);
            }
            if (normalEffect != null)
            {
                normalEffect.SetActive(false);
            }
        }

        void SetupEffect(GameObject effectObject, out ParticleSystem[] particles)
        {
            effectObject.transform.SetParent(this.transform, false);

            // The same array is kept for Play, which uses it for the extra emits and for the
            // vertical-mode toggle on its last element.
            particles = effectObject.GetComponentsInChildren<ParticleSystem>();
            var mask = LayerMask.NameToLayer("Live2D");
            var maskLayerName = "Overlay";
            foreach (var particle in particles)
            {
                particle.gameObject.layer = mask;
                particle.GetComponent<Renderer>().sortingLayerName = maskLayerName;
            }

            effectObject.SetActive(false);
        }
    }
}
