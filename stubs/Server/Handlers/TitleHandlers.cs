// Stand-in server: the paths of the title and the tutorial (TitleDM, TutorialManagerDM). /user/readTermsOfUse
// records the version read in user_status.terms_of_use_version; /tutorial/setInitialFavoriteIdol sets
// user_status.favorite_idol_id, gives the idol's first card of m_card and opens its user_idol_by_idol_id entry
// (that card, the idol's default background); /tutorial/nextStep moves user_status.tutorial_step one step on
// (BeforeEpisode 1 .. Finished 4). A call that cannot be done (unknown idol) changes nothing.
using System;
using System.Collections.Generic;

namespace Server
{
    public static class TitleHandlers
    {
        /// <summary>TutorialStep.Finished: the last step.</summary>
        private const long TutorialStepFinished = 4;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/user/readTermsOfUse"] = req => ReadTermsOfUse(api, req);
            api.Handlers["/tutorial/setInitialFavoriteIdol"] = req => SetInitialFavoriteIdol(api, req);
            api.Handlers["/tutorial/nextStep"] = req => NextStep(api);
        }

        private static Answer ReadTermsOfUse(ApiHandlers api, Dictionary<string, object> req)
        {
            api.User.Status["terms_of_use_version"] = JobHandlers.Long(req, "terms_of_use_version");
            return JobHandlers.Unchanged(api);
        }

        private static Answer SetInitialFavoriteIdol(ApiHandlers api, Dictionary<string, object> req)
        {
            var idolId = JobHandlers.Long(req, "idol_id");
            var idols = MasterTables.Select("SELECT default_background_id FROM m_idol WHERE id = ?", idolId);
            var cards = MasterTables.Select("SELECT id FROM m_card WHERE idol_id = ? ORDER BY id LIMIT 1", idolId);
            if (idols.Count == 0 || cards.Count == 0)
            {
                return JobHandlers.Unchanged(api);
            }
            var cardId = (long)cards[0]["id"];
            var diff = new UserModelDiff(api.User);
            if (diff.Get(UserModelDiff.CardUniques, cardId) == null)
            {
                CardHandlers.GiveCard(diff, cardId);
            }
            diff.Set(UserModelDiff.Idols, idolId, new Dictionary<string, object> {
                { "idol_id", idolId },
                { "selected_card_id", cardId },
                { "selected_background_image_id", idols[0]["default_background_id"] },
                { "love_level", 1L },
                { "love", 0L },
            });
            api.User.Status["favorite_idol_id"] = idolId;
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer NextStep(ApiHandlers api)
        {
            var step = (long)api.User.Status["tutorial_step"];
            api.User.Status["tutorial_step"] = Math.Min(step + 1, TutorialStepFinished);
            return JobHandlers.Unchanged(api);
        }
    }
}
