/*
 * Recolors background particle systems every frame with colors picked at random from an
 * inspector-set table of per-name colors. Awake builds nameColorMap from colorTable and caches the
 * name list from LiveLogicDM.MusicIdolNames. Update then walks randomizeList and, for each system,
 * draws a random name, looks up its color and assigns it as the start color. Names missing from
 * the map, an empty name list or null entries leave a system's color as it was.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Penguin.View.LivePerformance
{
    /// 背景用エフェクトのIdol用カラー指定出来る
    public class AmbientEffectIdolColor : MonoBehaviour
    {
        /// <summary>
        /// Serializable so each of the eleven colors can be set in the inspector; Awake copies
        /// every field into nameColorMap under a lowercase key.
        /// </summary>
        [System.Serializable]
        class ColorTable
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

        [SerializeField]
        ColorTable colorTable;

        /// <summary>
        /// Filled once in Awake; the default string comparer is case-sensitive, so a name from the
        /// list must match a lowercase key exactly or it is skipped.
        /// </summary>
        Dictionary<string, Color> nameColorMap;

        [SerializeField]
        ParticleSystem[] randomizeList;
        string[] idolNameList;

        void Awake()
        {
            nameColorMap = new Dictionary<string, Color>
            {
                {"otoya", colorTable.Otoya},
                {"masato", colorTable.Masato},
                {"natsuki", colorTable.Natsuki},
                {"tokiya", colorTable.Tokiya},
                {"ren", colorTable.Ren},
                {"syo", colorTable.Syo},
                {"cecil", colorTable.Cecil},
                {"reiji", colorTable.Reiji},
                {"ranmaru", colorTable.Ranmaru},
                {"ai", colorTable.Ai},
                {"camus", colorTable.Camus}
            };
            idolNameList = Penguin.DM.LiveLogicDM.MusicIdolNames;
        }


        void Update()
        {
            if (randomizeList == null)
            {
                return;
            }

            // Every system gets its own random pick each frame, so colors can differ between
            // systems and change from frame to frame.
            for (int i = 0; i < randomizeList.Length; i++)
            {
                RandomizeParticleStartColor(randomizeList[i]);
            }
        }

        void RandomizeParticleStartColor(ParticleSystem particleSystem)
        {
            if (particleSystem == null)
            {
                return;
            }

            if (idolNameList == null || idolNameList.Length <= 0 )
            {
                return;
            }
            
            // The int overload of Random.Range excludes the upper bound, so with 3 names the index
            // is 0, 1 or 2.
            int index = Random.Range( 0, idolNameList.Length);
            string idolName = idolNameList[index];

            if (nameColorMap.ContainsKey(idolName) == false)
            {
                return;
            }
                
            Color color = nameColorMap[idolName];
            // startColor applies to particles emitted from now on; particles already alive keep
            // the color they were born with.
            particleSystem.startColor = color;
        }
    }
}
