/*
 * Turns a color pattern and a small set of input colors into one color per PAR light, and hands
 * them to a PARLightsController instantiated from a prefab in Awake. Play looks up the pattern's
 * table builder in patternColors, decides mirroring from the pattern, and pushes each entry
 * through SetLightColor. PlayPreset builds the same table but passes it to a preset effect
 * instead. The fade time stored by Play is reused by later Play and Stop calls. Nothing here works
 * before Awake has run, because the controller and both lookup tables are created there.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class PARLightManager : MonoBehaviour, IPARLightManager
	{
        /// <summary>
        /// Number of input colors each pattern expects. ValidateColorCount checks against it, while
        /// the table builders below index the input colors without checking.
        /// </summary>
        static readonly Dictionary<PARLightColorPattern, int> ColorCounts = new Dictionary<PARLightColorPattern, int>()
        {
            { PARLightColorPattern.One, 1 },
            { PARLightColorPattern.Two, 2 },
            { PARLightColorPattern.Three, 3 },
            { PARLightColorPattern.Four, 4 },
            { PARLightColorPattern.Five, 5 },
            { PARLightColorPattern.Six, 6 },
            { PARLightColorPattern.Seven, 7 },
            { PARLightColorPattern.Fourteen, 14 },
        };

        static readonly float WhiteBrightnessReduce = 0.6f;
        /// <summary>
        /// Built in Awake because the entries are instance methods that size their output from
        /// controller.NumLights.
        /// </summary>
        Dictionary<PARLightColorPattern, Func<Color[], Color[]>> patternColors;
        Dictionary<PARLightPresetPattern, Action<Color[]>> presetActions;

        [SerializeField]
        PARLightsController controllerPrefab = null;
        /// <summary>
        /// Scene instance created from controllerPrefab in Awake; every light call goes through it.
        /// </summary>
        PARLightsController controller;

        /// <summary>
        /// Milliseconds, as passed on to SeparateParLight. It is set only by Play, so Stop fades
        /// with whatever the last Play used, or 0 if Play was never called.
        /// </summary>
        int fadeTime;
        bool disableFlash;


        /// <summary>
        /// 色に応じたパターン数であるか検証する。
        /// </summary>
        public static bool ValidateColorCount(PARLightColorPattern pattern, int colorCount)
        {
            // Values not listed in ColorCounts, such as an integer cast outside the enum, return
            // false instead of throwing KeyNotFoundException.
            if (!ColorCounts.ContainsKey(pattern))
            {
                return false; // 範囲外のPattern値
            }
            // Example: Three with 3 colors returns true; Three with 4 colors returns false.
            return ColorCounts[pattern] == colorCount;
        }



        /// <summary>
        /// Unlike Play, this leaves fadeTime and the controller's DisableFlash as they were. Both
        /// dictionary lookups throw KeyNotFoundException for an unregistered pattern or preset.
        /// </summary>
        public void PlayPreset(PARLightPresetPattern presetPattern, PARLightColorPattern colorPattern, Color[] colors)
        {
            var colorTable = patternColors[colorPattern](colors);
            presetActions[presetPattern](colorTable);
        }


        /// <summary>
        /// 通常プレイ。
        /// </summary>
        public void Play(PARLightColorPattern pattern, Color[] colors, int fadeTime, bool disableFlash)
        {
            // Stored for SetLightColor and Stop. Flash suppression is set on the controller, which
            // passes it to each light it changes.
            this.fadeTime = fadeTime;
            this.controller.DisableFlash = disableFlash;

            var colorTable = patternColors[pattern](colors);
            // Mirrored patterns build left-right symmetric tables, where id k matches id NumLights
            // - 1 - k. With mirroring the controller shows only ids at or above NumLights / 2 and
            // moves them to the mirroring layer. Two, Four and Fourteen are drawn on all lights.
            var mirror = new PARLightColorPattern[] {
                PARLightColorPattern.One,
                PARLightColorPattern.Three,
                PARLightColorPattern.Five,
                PARLightColorPattern.Six,
                PARLightColorPattern.Seven,
            }.Contains(pattern);

            this.SetLightColor(colorTable, mirror);
        }



        public void Pause()
        {
            controller.Pause();
        }



        public void Resume()
        {
            controller.Resume();
        }



        public void Stop()
        {
            // Clears a fixed 14 ids rather than controller.NumLights, and the controller only logs
            // ids beyond its light count. Each light fades to Color.clear over the last Play fade
            // time. Passing mirror true also moves each sprite to the mirroring layer and hides
            // the lower half.
            for (int i = 0; i < 14; ++i)
            {
                controller.SetPARLightColor(Color.clear, i, fadeTime, true);
            }
        }

        /// <summary>
        /// Builds a grey from the inputs. Alpha is the mean alpha, and r, g and b all equal the
        /// mean g component from HSV.RGB2HSV times 0.6. Example: g values 1.0 and 0.5 average to
        /// 0.75, giving a grey of 0.45. An empty array makes LINQ Average throw
        /// InvalidOperationException.
        /// </summary>
        static Color CalcReducedAvgWhite(Color[] colors)
        {
            Color c = Color.white;
            c.a = colors.Select(x => x.a).Average();

            float bright = colors.Select(x => HSV.RGB2HSV(x).g).Average();
            bright *= PARLightManager.WhiteBrightnessReduce;
            c.r = c.g = c.b = bright;

            return c;
        }

        void SetLightColor(Color[] colorTable, bool mirror)
        {
            // The table length matches NumLights because every builder allocates its table with
            // that size.
            for (int i = 0; i < this.controller.NumLights; i++)
            {
                Color color = colorTable[i];
                this.controller.SetPARLightColor(color, i, this.fadeTime, mirror);
            }
        }

        void Awake()
        {
            // Each manager owns its own controller. It must exist before any table builder runs,
            // since they all read controller.NumLights.
            this.controller = Instantiate(this.controllerPrefab);

            patternColors = new Dictionary<PARLightColorPattern, Func<Color[], Color[]>>() {
                { PARLightColorPattern.One , PlayOne },
                { PARLightColorPattern.Two , PlayTwo },
                { PARLightColorPattern.Three , PlayThree },
                { PARLightColorPattern.Four , PlayFour },
                { PARLightColorPattern.Five , PlayFive },
                { PARLightColorPattern.Six , PlaySix },
                { PARLightColorPattern.Seven , PlaySeven },
                { PARLightColorPattern.Fourteen, PlayFourteen },
            };

            // Only one preset is registered, so any other PARLightPresetPattern makes PlayPreset
            // throw.
            presetActions = new Dictionary<PARLightPresetPattern, Action<Color[]>>()
            {
                { PARLightPresetPattern.InToOutSymmetryOnWhite, PlayBeforeLiveEffect },
            };
        }

        void PlayBeforeLiveEffect(Color[] colors)
        {
            controller.PlayBeforeLiveEffect(colors);
        }


        /// <summary>
        /// 全色同一色。
        /// </summary>
        Color[] PlayOne(Color[] colors)
        {
            // Uses only colors[0]. Extra colors are ignored, and an empty array throws.
            var colorTable = new Color[controller.NumLights];
            for (int i = 0; i < controller.NumLights; i++)
            {
                colorTable[i] = colors[0];
            }
            return colorTable;
        }

        /// <summary>
        /// 指定色を順番に繰り返し割り当てる。
        /// </summary>
        Color[] PlayTwo(Color[] colors)
        {
            var colorTable = new Color[controller.NumLights];
            for (int i = 0; i < controller.NumLights; i++)
            {
                // Cycles through the input. With two colors and 14 lights the ids alternate
                // between colors[0] and colors[1].
                colorTable[i] = colors[i % colors.Length];
            }
            return colorTable;
        }

        /// <summary>
        /// 母艦ライトのみ単色、他は外から三色づつ。
        /// </summary>
        Color[] PlayThree(Color[] colors)
        {
            // The fixed ids 0 to 13 require at least 14 lights. Both end lights get the reduced
            // white. The twelve inner lights run colors[2], colors[1], colors[0] twice on the
            // lower half and the reverse twice on the upper half, so id k matches id 13 - k.
            var color = new Color[controller.NumLights];
            var reducedWhite = CalcReducedAvgWhite(colors);
            color[0] = reducedWhite;

            color[1] = colors[2];
            color[2] = colors[1];
            color[3] = colors[0];

            color[4] = colors[2];
            color[5] = colors[1];
            color[6] = colors[0];

            color[7] = colors[0];
            color[8] = colors[1];
            color[9] = colors[2];

            color[10] = colors[0];
            color[11] = colors[1];
            color[12] = colors[2];

            color[13] = reducedWhite;

            return color;
        }

        /// <summary>
        /// 母艦ライトのみ単色、他は外から四色づつ。
        /// </summary>
        Color[] PlayFour(Color[] colors)
        {
            // Same end lights as PlayThree. The inner twelve cycle through the four colors in an
            // order that is not symmetric: for example, id 1 gets colors[1] and id 12 gets
            // colors[3].
            var color = new Color[controller.NumLights];
            var reducedWhite = CalcReducedAvgWhite(colors);
            color[0] = reducedWhite;

            color[1] = colors[1];
            color[2] = colors[0];
            color[3] = colors[3];

            color[4] = colors[2];
            color[5] = colors[1];
            color[6] = colors[0];

            color[7] = colors[2];
            color[8] = colors[3];
            color[9] = colors[0];

            color[10] = colors[1];
            color[11] = colors[2];
            color[12] = colors[3];

            color[13] = reducedWhite;

            return color;
        }

        /// <summary>
        /// 母艦ライトのみ単色、他は外から五色づつ。
        /// </summary>
        Color[] PlayFive(Color[] colors)
        {
            // Ids 1 to 5 take colors[4] down to colors[0], and ids 8 to 12 take colors[0] up to
            // colors[4]. The two centre ids, 6 and 7, join the ends on reduced white.
            var color = new Color[controller.NumLights];
            var reducedWhite = CalcReducedAvgWhite(colors);
            color[0] = reducedWhite;

            color[1] = colors[4];
            color[2] = colors[3];
            color[3] = colors[2];
            color[4] = colors[1];
            color[5] = colors[0];

            color[6] = reducedWhite;
            color[7] = reducedWhite;

            color[8] = colors[0];
            color[9] = colors[1];
            color[10] = colors[2];
            color[11] = colors[3];
            color[12] = colors[4];

            color[13] = reducedWhite;

            return color;
        }

        /// <summary>
        /// 母艦ライトのみ単色、他は外から六色づつ。
        /// </summary>
        Color[] PlaySix(Color[] colors)
        {
            // Six colors fill ids 1 to 6 in reverse and ids 7 to 12 in order, so colors[0] meets
            // at the centre pair 6 and 7. Only the ends use reduced white.
            var color = new Color[controller.NumLights];
            var reducedWhite = CalcReducedAvgWhite(colors);
            color[0] = reducedWhite;

            color[1] = colors[5];
            color[2] = colors[4];
            color[3] = colors[3];
            color[4] = colors[2];
            color[5] = colors[1];
            color[6] = colors[0];

            color[7] = colors[0];
            color[8] = colors[1];
            color[9] = colors[2];
            color[10] = colors[3];
            color[11] = colors[4];
            color[12] = colors[5];

            color[13] = reducedWhite;

            return color;
        }

        /// <summary>
        /// 母艦ライトなし、外から七色。
        /// </summary>
        Color[] PlaySeven(Color[] colors)
        {
            var color = new Color[controller.NumLights];
            // With 14 lights, mid is 7: ids 0 to 6 get colors[6] down to colors[0], and ids 7 to
            // 13 get colors[0] up to colors[6]. At least mid input colors are needed.
            var mid = controller.NumLights / 2;

            for (int i = 0; i < mid; ++i)
            {
                color[i] = colors[mid - 1 - i];
            }

            for (int i = mid; i < controller.NumLights; ++i)
            {
                color[i] = colors[i - mid];
            }
            return color;
        }

        /// <summary>
        /// 母艦ライトなし、外から十四色。
        /// </summary>
        Color[] PlayFourteen(Color[] colors)
        {
            // Copies input colors one to one, so at least NumLights entries are needed.
            var color = new Color[controller.NumLights];
            for (int i = 0; i < controller.NumLights; ++i)
            {
                color[i] = colors[i];
            }
            return color;
        }
	}
}
