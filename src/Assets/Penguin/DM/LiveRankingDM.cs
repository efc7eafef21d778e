/*
 * Fetches the ranking for one live and difficulty from the server and passes the caller a list
 * plus the local player's own entry. That entry is built from locally held deck, card and idol
 * data, replaces any server row with the player's user id, and is appended when no such row
 * exists. GetName likewise prefers the locally stored name for the local user.
 */
using System;
using System.Collections.Generic;
using Penguin.DM;
using Penguin.DM.Dbapi;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using System.Linq;

namespace Penguin.DM
{
    public class LiveRankingDM
    {
        public static void GetLiveRanking(LiveSelectDM.LiveIdentifer liveIdentifer, Action<IList<UserRanking>, UserRanking> callback)
        {
            var difficultyRow = LiveDifficultyMaster.Get(liveIdentifer.Live.LiveId, liveIdentifer.Difficulty);
            new FetchLiveRanking().Send(new FetchLiveRankingRequest(difficultyRow.Id), (res) =>
            {
                // With no callback the response is dropped before any local user data is read.
                if (callback == null)
                {
                    return;
                }

                // The thumbnail card is the main deck's UserCardId4 slot.
                var cid = SelmeVelDM.UserDM.UserDeckById[SelmeVelDM.UserDM.MainDeckId].UserCardId4.Value;
                var card = SelmeVelDM.UserDM.UserCardById[cid];
                var idol = SelmeVelDM.UserDM.UserIdolByIdolId[CardMaster.Get(card.CardMasterId).IdolId];
                var myRanking = new UserRanking(SelmeVelDM.UserDM.UserId, new Ranking(res.MyRanking.Ranking), SelmeVelDM.UserDM.Name, SelmeVelDM.UserDM.Level, res.MyRanking.Score, new CardThumbnailLite(card.CardMasterId, card.Level, card.CurrentCardImageStep, card.Grade), idol.LoveLevel);
                // Every row whose id matches the local user becomes the same myRanking instance.
                var rankings = res.RankingUsers.Select((u) => (u.UserId != SelmeVelDM.UserDM.UserId) ? new UserRanking(u.UserId, new Ranking(u.Ranking), u.Name, u.Level, u.Score, new CardThumbnailLite(u.MainDeckLeaderCardId, u.MainDeckLeaderCardLevel, u.MainDeckLeaderCardImageStep, u.MainDeckLeaderCardGrade), u.MainDeckLeaderCardIdolLoveLevel) : myRanking).ToList();

                // The appended entry lands last, regardless of its rank value.
                if (!rankings.Any((row) => row.UserId == SelmeVelDM.UserDM.UserId))
                {
                    rankings.Add(myRanking);
                }

                callback(rankings, myRanking);
            });
        }

        public static string GetName(int userId, string userName)
        {
            // For userId equal to the local id the passed name is ignored.
            return SelmeVelDM.UserDM.UserId.Equals(userId) ? SelmeVelDM.UserDM.Name : userName;
        }
    }
}
