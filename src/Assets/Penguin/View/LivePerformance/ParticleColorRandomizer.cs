/*
 * Every frame, gives each listed particle system a new start color picked at random from
 * colorTable, skipping null entries in the list.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class ParticleColorRandomizer : MonoBehaviour
    {
        [SerializeField]
        private Color[] colorTable = null;

        [SerializeField]
        private ParticleSystem[] randomizeList = null;

        private void Awake()
        {
        }

        private void Update()
        {
            if (randomizeList == null)
            {
                return;
            }

            for (int index = 0; index < randomizeList.Length; ++index)
            {
                RandomizeParticleStartColor(randomizeList[index]);
            }
        }

        private void RandomizeParticleStartColor(ParticleSystem particleSystem)
        {
            if (null == particleSystem)
            {
                return;
            }

            // Random.Range with int bounds excludes the upper bound, so any index of the table can
            // come up. The table needs at least one entry.
            int selectIndex = Random.Range(0, colorTable.Length);
            Color nextColor = colorTable[selectIndex];

            particleSystem.startColor = nextColor;
        }
    }
}
