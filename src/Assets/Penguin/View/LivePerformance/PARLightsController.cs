/*
 * Owns the PAR light sprites and their flash animators, pairing each sprite index with one
 * SeparateParLight created in Awake. Callers set target colors by id through SetPARLightColor,
 * which also switches the sprite between the mirroring layer and the default layer. Update then
 * advances every light each frame and copies its current color into its sprite. Pause and Resume
 * are forwarded to each light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class PARLightsController : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] parLightSprites;
        /// <summary>
        /// Indexed in step with parLightSprites. It needs at least as many entries, since Awake and
        /// SetPARLightColor index it by sprite id.
        /// </summary>
        [SerializeField]
        private Animator[] flashes;

        public int NumLights { get { return parLightSprites.Length; } }
        public bool DisableFlash { get; set; }


        private float startTime;

        /// <summary>
        /// One entry per sprite; null until Awake runs.
        /// </summary>
        private SeparateParLight[] separateParLights;


        public void SetPARLightColor(Color color, int id, int fadeTime, bool mirror)
        {
            // Also covers calls made before Awake, when separateParLights is still null.
            if (separateParLights == null || separateParLights.Length <= id)
            {
                PeLogger.Error("IDに該当するライトが見つかりません ID:" + id);
                return;
            }

            // Converted once here. SeparateParLight stores and interpolates colors in this HSV
            // form.
            var hsv = color.RGB2HSV();

            // スプライトレンダラー制御
            separateParLights[id].ChangeColor(hsv, fadeTime, this.DisableFlash);

            // Mirroring制御
            if(mirror)
            {
                parLightSprites[id].gameObject.layer = LayerMask.NameToLayer("LiveMirroringEffect");
                // With 14 lights only ids 7 to 13 stay visible, and each flash animator follows
                // its sprite's enabled state.
                parLightSprites[id].enabled = id >= NumLights / 2;
                flashes[id].enabled = parLightSprites[id].enabled;

            }
            else
            {
                parLightSprites[id].enabled = true;
                parLightSprites[id].gameObject.layer = LayerMask.NameToLayer("Default");
                flashes[id].enabled = true;
            }
        }


        public void Pause()
        {
            for (int i = 0; i < separateParLights.Length; i++)
            {
                var l = separateParLights[i];
                l.Pause();
            }
        }


        public void Resume()
        {
            for (int i = 0; i < separateParLights.Length; i++)
            {
                var l = separateParLights[i];
                l.Resume();
            }
        }


        /// <summary>
        /// 開演前演出。
        /// </summary>
        public void PlayBeforeLiveEffect(Color[] colors)
        {
            StartCoroutine(BeforeLightEffect(colors));
        }



        /// <summary>
        /// 指定の曲の再生開始時刻(UnityTime)を指定する シーク用
        /// </summary>
        public void SetSeekTime(float seekTime)
        {
            // Example: at Time.time 100 with seekTime 30, the start time becomes 70, as if the
            // song had started 30 seconds earlier.
            this.startTime = UnityEngine.Time.time - seekTime;
        }


        IEnumerator BeforeLightEffect(Color[] colors)
        {
            // Sweeps outward from the centre. Step 0 sets ids 6 and 7, and step 6 sets ids 0 and
            // 13. Each step uses a 500 ms fade and starts half a second after the last, about 3.5
            // seconds in total. At least 14 colors are needed.
            for (int i = 0; i < 7; i++)
            {
                var lowerColor = colors[6 - i];
                var upperColor = colors[7 + i];

                SetPARLightColor(lowerColor, 6 - i, 500, false);
                SetPARLightColor(upperColor, 7 + i, 500, false);

                yield return new WaitForSeconds(0.5f);
            }
        }



        void Awake()
        {
            separateParLights = new SeparateParLight[parLightSprites.Length];

            for (int i = 0; i < parLightSprites.Length; i++)
            {
                separateParLights[i] = new SeparateParLight(flashes[i]);
            }

            startTime = UnityEngine.Time.time;
            return;
        }

        void Update()
        {
            for (int i = 0; i < separateParLights.Length; i++)
            {
                var l = separateParLights[i];

                l.Update();

                // The sprite color is rewritten every frame from the light's state, so a color set
                // directly on the sprite elsewhere does not persist.
                parLightSprites[i].color = l.GetCurrentHsvColor();
            }
        }
    }
}
