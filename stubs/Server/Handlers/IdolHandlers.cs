// Stand-in server: the paths of the Idol scene (IdolTopDM). /idol/changeFavoriteIdol sets user_status.favorite_idol_id
// to an idol the user has (a user_idol_by_idol_id entry); an idol the user does not have changes nothing.
using System.Collections.Generic;

namespace Server
{
    public static class IdolHandlers
    {
        public static void Register(ApiHandlers api)
        {
            api.Handlers["/idol/changeFavoriteIdol"] = req => ChangeFavoriteIdol(api, req);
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
    }
}
