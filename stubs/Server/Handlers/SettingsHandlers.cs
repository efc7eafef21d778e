// Stand-in server: the paths of the Settings scene. /help/getDetail answers the terms of use or the privacy policy
// (the texts that Login hands on). /redeemCode/exchange (RedeemCodeDM): each of the server's gift codes (Codes)
// gives its items once to a user (sns coins, to user_status.free_sns_coin) and the answer lists them; a code the
// server does not know, or one the user has used, is answered with its error code (CommonErrorResponse:
// ErrorCode.ErrorInvaildRedeemCode, ErrorRedeemCodeHasUsed).
using System.Collections.Generic;

namespace Server
{
    public static class SettingsHandlers
    {
        /// <summary>ErrorCode.ErrorInvaildRedeemCode and ErrorRedeemCodeHasUsed.</summary>
        private const long ErrorInvalidCode = 2001, ErrorCodeUsed = 2002;

        /// <summary>HelpCategory.TermsOfUse.</summary>
        private const long HelpTermsOfUse = 1;

        /// <summary>ItemType.SnsCoin.</summary>
        private const long ItemTypeSnsCoin = 2;

        /// <summary>The gift codes and the sns coins each gives.</summary>
        private static readonly Dictionary<string, long> Codes = new Dictionary<string, long> { { "PENGUIN2026", 100L } };

        public static void Register(ApiHandlers api)
        {
            api.Handlers["/help/getDetail"] = req => Answer.Ok(new Dictionary<string, object> {
                { "detail", JobHandlers.Long(req, "help_category") == HelpTermsOfUse ? ApiHandlers.TermsOfUseText : ApiHandlers.PrivacyPolicyText },
            });
            api.Handlers["/redeemCode/exchange"] = req => Exchange(api, (string)req["redeem_code"]);
        }

        private static Answer Exchange(ApiHandlers api, string code)
        {
            long coins;
            if (code == null || !Codes.TryGetValue(code, out coins))
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorInvalidCode } });
            }
            if (!api.User.RedeemedCodes.Add(code))
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorCodeUsed } });
            }
            api.User.Status["free_sns_coin"] = JobHandlers.Long(api.User.Status, "free_sns_coin") + coins;
            var item = new Dictionary<string, object> { { "item_type", ItemTypeSnsCoin }, { "item_id", null }, { "grade", null }, { "amount", coins } };
            return Answer.Ok(new Dictionary<string, object> { { "item_list", new List<object> { item } }, { "title", code }, { "expired_at", null } });
        }
    }
}
