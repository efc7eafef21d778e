/*
 * Splits one pre-placed particle system into one clone per idol name from
 * LiveLogicDM.MusicIdolNames, each clone emitting that idol's inspector color. Awake checks the
 * serialized fields, and every name against nameColorMap, before cloning, then hides the original.
 * If any check fails it logs a fatal error and stops, leaving the original active and creating no
 * clones.
 */
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
    public class ParticleIdolColorDivision : MonoBehaviour
    {
        [System.Serializable]
        private class ColorTable
        {
            public Color Otoya;
            public Color Masato;
            public Color Natsuki;
            public Color Tokiya;
            public Color Ren;
            public Color Syo;
            public Color Cecil;
            public Color Reiji;
            public Color Ranmaru;
            public Color Ai;
            public Color Camus;
        }

        [SerializeField]// デザイナーが値を調整する
        private ColorTable colorTable = null;

        /// <summary>
        /// Keys are lowercase names compared case-sensitively, so names from LiveLogicDM must match
        /// them exactly.
        /// </summary>
        private Dictionary<string, Color> nameColorMap;

        [SerializeField] // プレハブを事前配置しているので設定を入れる
        private ParticleSystem originalParticle = null;

        private ParticleSystem[] cloneParticles = null;
        private string[] idolNameList;

        private void Awake()
        {
            if (null == originalParticle || null == colorTable)
            {
                PeLogger.Fatal("必須SerializeFieldがnullです。 originalParticle: {0}, colorTable: {1}", originalParticle, colorTable);
                return;
            }

            nameColorMap = new Dictionary<string, Color>()
            {
                { "otoya", colorTable.Otoya},
                { "masato", colorTable.Masato},
                { "natsuki", colorTable.Natsuki},
                { "tokiya", colorTable.Tokiya},
                { "ren", colorTable.Ren},
                { "syo", colorTable.Syo},
                { "cecil", colorTable.Cecil},
                { "reiji", colorTable.Reiji},
                { "ranmaru", colorTable.Ranmaru},
                { "ai", colorTable.Ai},
                { "camus", colorTable.Camus},
            };

            idolNameList = LiveLogicDM.MusicIdolNames;
            for (int index = 0; index < idolNameList.Length; ++index)
            {
                string idolName = idolNameList[index];
                // One unknown name aborts the whole setup, so either every idol gets a clone or
                // none does.
                if (false == nameColorMap.ContainsKey(idolName))
                {
                    PeLogger.Fatal("カラーマッピングに含まれていないアイドル名が検出されました。{0}", idolName);
                    return;
                }
            }

            GenerateParticleSystems();

            // Hidden only after cloning, because instantiating an inactive object would give
            // inactive clones. It stays active on either early return above.
            originalParticle.gameObject.SetActive(false);
        }

        private void GenerateParticleSystems()
        {
            int particleCount = idolNameList.Length;
            int particleMax = originalParticle.maxParticles;

            cloneParticles = new ParticleSystem[particleCount];
            for (int index = 0; index < particleCount; ++index)
            {
                cloneParticles[index] = Instantiate(originalParticle);
                // Parented beside the original with worldPositionStays false, so each clone keeps
                // the original's local transform values.
                cloneParticles[index].transform.SetParent(originalParticle.transform.parent, false);

                // Each clone gets an integer share of the original's budget. For example, 1000
                // particles over 3 names gives 333 each, so the total never exceeds the
                // original's. With no names the loop body never runs, so this division is never
                // reached.
                cloneParticles[index].maxParticles = particleMax / particleCount;

                string idolName = idolNameList[index];
                Color idolColor = nameColorMap[idolName];
                cloneParticles[index].startColor = idolColor;
            }
        }
    }
}
