// Stand-in server: the paths of the Idol scene (IdolTopDM, IdolSuitDM, IdolFriendshipDM, HomeBackgroundDM).
// /idol/changeFavoriteIdol sets user_status.favorite_idol_id to an idol the user has (a user_idol_by_idol_id entry);
// /idol/setSelectedCard dresses the idol in the suit of one of her cards whose suit the user has (has_suit), the suit
// taken off keeping the time in its last_took_off_suit_at; /idol/setSelectedBackgroundImage sets the idol's background
// to one the user has (user_background_image_by_id); /idol/fetchFriendship answers the idol's heart links
// (user_idol_friendship_by_id, idol_id x 10000 + the other idol) with their changes seen: before_friendship(_level)
// set to the current. A call that cannot be done changes nothing.
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class IdolHandlers
    {
        /// <summary>Constant.IdolFriendshipIdCoefficient: a heart link's id is idol_id x this + the other idol's id.</summary>
        private const long FriendshipIdCoefficient = 10000;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/idol/changeFavoriteIdol"] = req => ChangeFavoriteIdol(api, req);
            api.Handlers["/idol/setSelectedCard"] = req => SetSelectedCard(api, req);
            api.Handlers["/idol/setSelectedBackgroundImage"] = req => SetSelectedBackgroundImage(api, req);
            api.Handlers["/idol/fetchFriendship"] = req => FetchFriendship(api, req);
        }

        private static Answer ChangeFavoriteIdol(ApiHandlers api, Dictionary<string, object> req)
        {
            var idolId = JobHandlers.Long(req, "idol_id");
            if (new UserModelDiff(api.User).Get(UserModelDiff.Idols, idolId) != null)
            {
                api.User.Status["favorite_idol_id"] = idolId;
            }
            return JobHandlers.Unchanged(api);
        }

        private static Answer SetSelectedCard(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var idolId = JobHandlers.Long(req, "idol_id");
            var cardId = JobHandlers.Long(req, "card_id");
            var idol = diff.Get(UserModelDiff.Idols, idolId);
            var unique = diff.Get(UserModelDiff.CardUniques, cardId);
            var ofIdol = MasterTables.Select("SELECT id FROM m_card WHERE id = ? AND idol_id = ?", cardId, idolId).Count > 0;
            if (idol == null || unique == null || !ofIdol || !true.Equals(unique["has_suit"]))
            {
                return JobHandlers.Unchanged(api);
            }
            var takenOff = diff.Get(UserModelDiff.CardUniques, (long)idol["selected_card_id"]);
            if (takenOff != null)
            {
                takenOff = new Dictionary<string, object>(takenOff);
                takenOff["last_took_off_suit_at"] = JobHandlers.Now();
                diff.Set(UserModelDiff.CardUniques, (long)idol["selected_card_id"], takenOff);
            }
            return SetIdol(diff, idol, "selected_card_id", cardId);
        }

        private static Answer SetSelectedBackgroundImage(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var idol = diff.Get(UserModelDiff.Idols, JobHandlers.Long(req, "idol_id"));
            var backgroundId = JobHandlers.Long(req, "background_image_id");
            if (idol == null || diff.Get(UserModelDiff.BackgroundImages, backgroundId) == null)
            {
                return JobHandlers.Unchanged(api);
            }
            return SetIdol(diff, idol, "selected_background_image_id", backgroundId);
        }

        private static Answer FetchFriendship(ApiHandlers api, Dictionary<string, object> req)
        {
            var diff = new UserModelDiff(api.User);
            var idolId = JobHandlers.Long(req, "idol_id");
            foreach (var link in diff.Entries(UserModelDiff.Friendships).Where(e => e.Key / FriendshipIdCoefficient == idolId).ToList())
            {
                var seen = new Dictionary<string, object>(link.Value);
                seen["before_friendship"] = seen["friendship"];
                seen["before_friendship_level"] = seen["friendship_level"];
                diff.Set(UserModelDiff.Friendships, link.Key, seen);
            }
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer SetIdol(UserModelDiff diff, Dictionary<string, object> idol, string field, long value)
        {
            var changed = new Dictionary<string, object>(idol);
            changed[field] = value;
            diff.Set(UserModelDiff.Idols, (long)idol["idol_id"], changed);
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }
    }
}
