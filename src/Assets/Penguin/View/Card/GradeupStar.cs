/*
 * Shows a rank as rows of star objects, hiding a star by setting its scale to zero. All four
 * arrays are indexed by slot and must have the same non-zero length.
 */
using UnityEngine;

namespace Penguin.View.Card
{
    public class GradeupStar : ViewBase
    {
        [SerializeField]
        private GameObject[] blankStars;

        [SerializeField]
        private GameObject[] activeStars;

        [SerializeField]
        private GameObject[] maxStars;

        [SerializeField]
        private GameObject[] previewStars;

        /// <summary>
        /// Blank frames appear for slots below maxRank. If currentRank or nextRank equals maxRank,
        /// every such slot shows a max star instead. Otherwise, slots below currentRank are active
        /// and slots from currentRank up to nextRank are previews. For example, with max 5, current
        /// 2 and next 4, slots 0 and 1 are active, slots 2 and 3 are previews, and slot 4 is blank
        /// only.
        /// </summary>
        public void Setup(int maxRank, int currentRank, int nextRank)
        {
            for (int i = 0; i < this.blankStars.Length; i++)
            {
                bool isValidBlankStar = i < maxRank;
                bool isValidMaxStarrank = isValidBlankStar && (maxRank == currentRank || maxRank == nextRank);
                bool isValidCurrentRank = isValidBlankStar && !isValidMaxStarrank && i < currentRank;
                bool isValidNextRank = isValidBlankStar && !isValidMaxStarrank && currentRank <= i && i < nextRank;

                this.blankStars[i].transform.localScale = isValidBlankStar ? Vector3.one : Vector3.zero;
                this.activeStars[i].transform.localScale = isValidCurrentRank ? Vector3.one : Vector3.zero;
                this.maxStars[i].transform.localScale = isValidMaxStarrank ? Vector3.one : Vector3.zero;
                this.previewStars[i].transform.localScale = isValidNextRank ? Vector3.one : Vector3.zero;
            }
        }

        protected override void OnAwake()
        {
            // Setup indexes all four arrays using the length of blankStars, so any mismatch is
            // reported here.
            if (this.blankStars.Length != this.activeStars.Length || this.blankStars.Length != this.previewStars.Length || this.blankStars.Length != this.maxStars.Length || this.blankStars.Length <= 0)
            {
                PeLogger.Error("Card rank stars not currectly initialized", new object[0]);
            }
        }
    }
}
