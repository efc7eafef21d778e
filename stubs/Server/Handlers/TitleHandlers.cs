// Stand-in server: the paths of the title and the tutorial (TitleDM, TutorialManagerDM). /user/readTermsOfUse
// records the version read in user_status.terms_of_use_version; /tutorial/setInitialFavoriteIdol sets
// user_status.favorite_idol_id, the user's card of the idol's first card of m_card (held from the start, what she
// wears: ApiHandlers.NewUser) leading the user's main deck; /tutorial/nextStep moves
// user_status.tutorial_step one step on (BeforeEpisode 1 .. Finished 4): past the tutorial's live the user holds
// its cards (Constant.TutorialCardIdList, a deck for the main-play guide's live) and the free sns coins of the guide's
// ten draw; /tutorial/startLive answers the notes of
// the tutorial's live (one a beat after a permanent live's lead-in, on the tracks of its difficulty, as
// m_live_difficulty and m_live_difficulty_setting give them). A call that cannot be done (unknown idol) changes nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public static class TitleHandlers
    {
        /// <summary>TutorialStep.Finished: the last step.</summary>
        private const long TutorialStepFinished = 4;

        /// <summary>Constant.TutorialLiveId and TutorialLiveDifficulty: the live of the tutorial.</summary>
        private const long TutorialLiveId = 1001;

        private const long TutorialLiveDifficulty = 1;

        /// <summary>TutorialStep.Complete: the step past the tutorial's live.</summary>
        private const long TutorialStepComplete = 3;

        /// <summary>Constant.TutorialCardIdList: the cards of the tutorial's live.</summary>
        private static readonly long[] TutorialCardIds = { 101007, 102007, 103007, 104007, 105007, 106007, 107007 };

        /// <summary>Constant.MaxDeckCardNum and DeckLeaderCardIndexId: the slots of a deck and the leader's.</summary>
        private const int DeckCardNum = 7;

        public const int DeckLeaderSlot = 4;

        /// <summary>Milliseconds between two notes of the tutorial's score.</summary>
        private const long NoteInterval = 500L;

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/user/readTermsOfUse"] = req => ReadTermsOfUse(api, req);
            api.Handlers["/tutorial/setInitialFavoriteIdol"] = req => SetInitialFavoriteIdol(api, req);
            api.Handlers["/tutorial/nextStep"] = req => NextStep(api);
            api.Handlers["/tutorial/startLive"] = req => StartLive();
        }

        private static Answer ReadTermsOfUse(ApiHandlers api, Dictionary<string, object> req)
        {
            api.User.Status["terms_of_use_version"] = JobHandlers.Long(req, "terms_of_use_version");
            return JobHandlers.Unchanged(api);
        }

        private static Answer SetInitialFavoriteIdol(ApiHandlers api, Dictionary<string, object> req)
        {
            var idolId = JobHandlers.Long(req, "idol_id");
            var cards = MasterTables.Select("SELECT id FROM m_card WHERE idol_id = ? ORDER BY id LIMIT 1", idolId);
            if (cards.Count == 0)
            {
                return JobHandlers.Unchanged(api);
            }
            var cardId = (long)cards[0]["id"];
            var diff = new UserModelDiff(api.User);
            // the user's main deck (user_status.main_deck_id) starts with the user's card of it as its leader (Constant.DeckLeaderCardIndexId)
            var deckId = (long)api.User.Status["main_deck_id"];
            var userCard = diff.Entries(UserModelDiff.Cards).FirstOrDefault(c => cardId.Equals(c.Value["card_master_id"]));
            if (diff.Get(UserModelDiff.Decks, deckId) == null && userCard.Value != null)
            {
                var deck = new Dictionary<string, object> { { "deck_id", deckId }, { "name", null } };
                for (var slot = 1; slot <= DeckCardNum; slot++)
                {
                    deck["user_card_id_" + slot] = slot == DeckLeaderSlot ? (object)userCard.Key : null;
                }
                diff.Set(UserModelDiff.Decks, deckId, deck);
            }
            api.User.Status["favorite_idol_id"] = idolId;
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer NextStep(ApiHandlers api)
        {
            var step = (long)api.User.Status["tutorial_step"];
            api.User.Status["tutorial_step"] = Math.Min(step + 1, TutorialStepFinished);
            if (step + 1 != TutorialStepComplete)
            {
                return JobHandlers.Unchanged(api);
            }
            var diff = new UserModelDiff(api.User);
            foreach (var cardId in TutorialCardIds)
            {
                CardHandlers.GiveCard(diff, cardId);
            }
            api.User.Status["free_sns_coin"] = (long)api.User.Status["free_sns_coin"] + GachaHandlers.SingleCost * 10L;
            return Answer.Ok(new Dictionary<string, object> { { "user_model", diff.UserModel() } });
        }

        private static Answer StartLive()
        {
            var difficulties = MasterTables.Select(
                "SELECT d.difficulty_num, s.button_num FROM m_live_difficulty d " +
                "JOIN m_live_difficulty_setting s ON s.difficulty = d.difficulty WHERE d.live_id = ? AND d.difficulty = ?",
                TutorialLiveId, TutorialLiveDifficulty);
            var notes = new List<object>();
            for (var i = 0L; difficulties.Count > 0 && i < (long)difficulties[0]["difficulty_num"]; i++)
            {
                notes.Add(new Dictionary<string, object> {
                    { "tap_time", LiveHandlers.LeadIn + i * NoteInterval }, { "track_index", i % (long)difficulties[0]["button_num"] }, { "long_duration", 0L },
                    { "is_long_head", false }, { "is_long_tail", false }, { "is_synchro", false }, { "is_slide", false },
                    { "slide_note_icon_type", 0L }, { "skill_note_type", 0L }, { "note_effect", 0L } });
            }
            return Answer.Ok(new Dictionary<string, object> { { "note_info_list", notes } });
        }
    }
}
