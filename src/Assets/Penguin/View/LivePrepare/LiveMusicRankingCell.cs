/*
 * A ranking list cell that keeps the row index and ranking entry it was given and passes the entry
 * to its UserRanking view for display. BindEntryPoint stores an entry point reference.
 */
using Penguin.View.Common.UserRanking;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
    public class LiveMusicRankingCell : ViewBase
    {
        private EntryPoint entryPoint;
        [SerializeField] private UserRanking playerRanking;

        private int index;
        private Penguin.DM.UserRanking liveRanking;

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public void Setup(int index, Penguin.DM.UserRanking ranking)
        {
            this.index = index;
            this.liveRanking = ranking;

            this.playerRanking.Set(ranking);
        }
    }
}
