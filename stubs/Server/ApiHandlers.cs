// Stand-in for the game server's API (not the real server): one handler a path, answering from the calling user's
// state in memory (each device's user; every user the server made is kept, for the friends to find). Here: what the
// boot needs (startup and login key exchange, CollectUserSetup, the kcaccount paths, fetchHomeInfo, keepalive, noop).
// Home fetched after the main-play guide's draw and lesson shows the guide's summary (GuideSceneDM: MainPlaySummary,
// while tutorial_end_at is 0); the next fetchHomeInfo ends the guide (user_status.tutorial_end_at).
// Later parts add the paths of their jobs to Handlers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public class ApiHandlers
    {
        /// <summary>CommonErrorResponse error_code of a KC account that does not exist.</summary>
        public const long ErrorAccountNotFound = 1001;

        /// <summary>CommonErrorResponse error_code of a wrong KC account password.</summary>
        public const long ErrorWrongPassword = 1002;

        /// <summary>CommonErrorResponse error_code of a KC account name already taken.</summary>
        public const long ErrorNameTaken = 1003;

        /// <summary>CommonErrorResponse error_code of a wrong SMS verify code.</summary>
        public const long ErrorWrongVerifyCode = 1004;

        /// <summary>CommonErrorResponse error_code of an activation code that the server did not give out (or was used).</summary>
        public const long ErrorActiveCodeNotExist = 1005;

        /// <summary>CommonErrorResponse error_code of a refused third-platform link (the one link error the client names).</summary>
        public const long ErrorLinkRefused = 1006;

        /// <summary>The terms of use version that Login offers.</summary>
        public const long TermsOfUseVersion = 1;

        /// <summary>The texts of the terms of use and the privacy policy (Login, /help/getDetail).</summary>
        public const string TermsOfUseText = "The terms of use of the stand-in server.", PrivacyPolicyText = "The privacy policy of the stand-in server.";

        /// <summary>Paths that the client signs with the startup key (inside DMHttpApi.SetTemporarySessionKey, or before a user exists).</summary>
        private static readonly HashSet<string> StartupKeyPaths = new HashSet<string> {
            "/login/startup", "/login/loginThirdPlatform", "/system/collectUserSetup", "/user/updateCaution",
            "/kcaccount/login", "/kcaccount/register", "/kcaccount/getVerifyCode", "/kcaccount/resetPassword",
            "/kcaccount/verifyMobile", "/kcaccount/checkUserIsExist",
            "/account/getGameServiceData", "/account/getTwitterData", "/account/getRennotoIdDataBeforeLogin",
        };

        private readonly ServerKeys keys;
        private readonly Random random = new Random();
        private int nextUserId = 1;

        public ApiHandlers(ServerKeys keys)
        {
            this.keys = keys;
            this.Handlers = new Dictionary<string, Func<Dictionary<string, object>, Answer>> {
                { "/login/startup", this.Startup },
                { "/login/login", this.Login },
                { "/login/loginThirdPlatform", this.LoginThirdPlatform },
                { "/system/collectUserSetup", req => Answer.Ok(new Dictionary<string, object>()) },
                { "/system/noop", req => Answer.Ok(new Dictionary<string, object>()) },
                { "/kcaccount/register", this.RegisterKcAccount },
                { "/kcaccount/login", this.LoginKcAccount },
                { "/kcaccount/getVerifyCode", this.GetVerifyCode },
                { "/kcaccount/resetPassword", this.ResetPassword },
                { "/kcaccount/verifyMobile", req => this.CheckCode((string)req["account_name"], (string)req["message_code"]) },
                { "/kcaccount/verifyUserIdentity", this.VerifyUserIdentity },
                { "/kcaccount/checkUserIsExist", this.CheckUserIsExist },
                { "/kcaccount/verifyUserIsActive", req => Answer.Ok(new Dictionary<string, object> { { "is_active", this.User.IsActive } }) },
                { "/kcaccount/activeGame", this.ActiveGame },
                { "/account/linkThirdPlatform", this.LinkThirdPlatform },
                { "/user/updateCaution", this.UpdateCaution },
                { "/home/fetchHomeInfo", this.FetchHomeInfo },
                { "/keepalive/send", this.KeepAlive },
            };
            JobHandlers.Register(this);
            this.ActiveCodes.Add(this.random.Next(100000000).ToString("00000000"));
        }

        /// <summary>The handlers by path; a part adds the paths of its job here.</summary>
        public Dictionary<string, Func<Dictionary<string, object>, Answer>> Handlers { get; private set; }

        /// <summary>The SMS verify codes "sent" (printed) by mobile number.</summary>
        public Dictionary<string, string> VerifyCodes { get; private set; } = new Dictionary<string, string>();

        /// <summary>The activation codes given out and not yet used (one is made and printed at start).</summary>
        public HashSet<string> ActiveCodes { get; private set; } = new HashSet<string>();

        /// <summary>Whether a new user must enter an activation code before playing (UserState.IsActive false).</summary>
        public bool ActivationRequired { get; set; }

        /// <summary>Whether the identity check is open: a KC account user not yet checked is asked for it.</summary>
        public bool IdentityCheckOpen { get; set; }

        /// <summary>The appeal notices that Home shows on entering from the title: appeal_notice_id, title, content, banner_path.</summary>
        public List<Dictionary<string, object>> AppealNotices { get; private set; } = new List<Dictionary<string, object>>();

        /// <summary>The user of the call being answered (the caller u=, else the one Startup or a third-party login last made).</summary>
        public UserState User { get; set; }

        /// <summary>The user the call being answered names by u=; null for a call naming none (the title's, before a login).</summary>
        public UserState Caller { get; private set; }

        /// <summary>Every user the server made, by id.</summary>
        public Dictionary<int, UserState> Users { get; private set; } = new Dictionary<int, UserState>();

        /// <summary>The key that signs a call on <paramref name="path"/> from user u=<paramref name="userId"/>; null if there is none.
        /// A known user's call is answered as that user.</summary>
        public byte[] KeyFor(string path, string userId)
        {
            int id;
            UserState caller = null;
            if (int.TryParse(userId, out id) && this.Users.TryGetValue(id, out caller))
            {
                this.User = caller;
            }
            this.Caller = caller;
            if (StartupKeyPaths.Contains(path))
            {
                return this.keys.StartupKey;
            }
            if (this.User == null || userId != this.User.UserId.ToString())
            {
                return null;
            }
            return path == "/login/login" ? this.User.CommonKey : this.User.SessionKey;
        }

        /// <summary>Makes a new user (at the start of the tutorial) and keeps it. The user has every idol (IdolSelect lists
        /// them all and reads each one's entry) and holds her first card of m_card, which she wears (the client reads the
        /// user's card unique of the card an idol wears), its suit hers, on her default background.</summary>
        public UserState NewUser()
        {
            var user = new UserState(this.nextUserId++) { IsActive = !this.ActivationRequired };
            var diff = new UserModelDiff(user);
            foreach (var idol in MasterTables.Select("SELECT i.id, i.default_background_id, MIN(c.id) AS card_id FROM m_idol i JOIN m_card c ON c.idol_id = i.id GROUP BY i.id"))
            {
                diff.Set(UserModelDiff.Idols, (long)idol["id"], new Dictionary<string, object> {
                    { "idol_id", idol["id"] }, { "selected_card_id", idol["card_id"] }, { "selected_background_image_id", idol["default_background_id"] },
                    { "love_level", 1L }, { "love", 0L },
                });
                CardHandlers.GiveCard(diff, (long)idol["card_id"]);
                var unique = new Dictionary<string, object>(diff.Get(UserModelDiff.CardUniques, (long)idol["card_id"]));
                unique["has_suit"] = true;
                diff.Set(UserModelDiff.CardUniques, (long)idol["card_id"], unique);
            }
            this.Users[user.UserId] = user;
            return user;
        }

        public Answer Handle(string path, Dictionary<string, object> request)
        {
            Func<Dictionary<string, object>, Answer> handler;
            return this.Handlers.TryGetValue(path, out handler) ? handler(request) : null;
        }

        private Answer Startup(Dictionary<string, object> req)
        {
            string authorizationKey;
            this.User = this.NewUser();
            this.User.CommonKey = ServerKeys.NewKey(this.keys.OpenMask((string)req["mask"]), out authorizationKey);
            return Answer.Ok(new Dictionary<string, object> {
                { "user_id", (long)this.User.UserId },
                { "authorization_key", authorizationKey },
            });
        }

        private Answer Login(Dictionary<string, object> req)
        {
            var authCount = (long)req["auth_count"];
            if (authCount != this.User.AuthCount + 1)
            {
                return Answer.Other(new Dictionary<string, object> { { "authorization_count", (long)this.User.AuthCount } });
            }
            this.User.AuthCount = (int)authCount;
            this.User.LastPlayedAt = JobHandlers.Now();
            string sessionKey;
            this.User.SessionKey = ServerKeys.NewKey(this.keys.OpenMask((string)req["mask"]), out sessionKey);
            return Answer.Ok(new Dictionary<string, object> {
                { "session_key", sessionKey },
                { "user_model", this.User.UserModel() },
                { "linked_info", new Dictionary<string, object> { { "is_platform_linked", false }, { "is_rennoto_id_linked", false }, { "is_twitter_linked", false } } },
                { "terms_of_use_version", TermsOfUseVersion },
                { "terms_of_use_text", TermsOfUseText },
                { "privacy_policy_text", PrivacyPolicyText },
                { "verify_flag", new Dictionary<string, object> { { "is_close_flag", false }, { "is_verifyed", this.User.IdentityChecked }, { "is_verify_opened", this.IdentityCheckOpen }, { "is_linked", this.User.KcUserName != null } } },
                { "time_offline", 0L },
                { "total_time_online", (long)this.User.TotalTimeOnline },
            });
        }

        /// <summary>Third-party login with the user_token of /kcaccount/login: the account's user (of any device), or a new one.</summary>
        private Answer LoginThirdPlatform(Dictionary<string, object> req)
        {
            var token = req.ContainsKey("third_platform_token") ? req["third_platform_token"] as string : null;
            var user = this.Users.Values.FirstOrDefault(u => token != null && token == UserToken(u));
            var isNew = user == null;
            this.User = isNew ? this.NewUser() : user;
            string authorizationKey;
            this.User.CommonKey = ServerKeys.NewKey(this.keys.OpenMask((string)req["mask"]), out authorizationKey);
            return Answer.Ok(new Dictionary<string, object> {
                { "user_id", (long)this.User.UserId },
                { "is_new", isNew },
                { "authorization_key", authorizationKey },
                { "authorization_count", (long)this.User.AuthCount },
            });
        }

        /// <summary>Registers a KC account on the calling user (u=); a call naming none (the title's, before a login)
        /// registers a new user's, whom the account's third-platform login then finds.</summary>
        private Answer RegisterKcAccount(Dictionary<string, object> req)
        {
            var name = (string)req["user_name"];
            if (this.AccountUser(name) != null)
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorNameTaken } });
            }
            if ((long)req["register_type"] == 2)
            {
                var check = this.CheckCode(name, req["verify_code"] as string);
                if (check.ResultType != 0)
                {
                    return check;
                }
            }
            var user = this.Caller ?? this.NewUser();
            user.KcUserName = name;
            user.KcPassword = (string)req["password"];
            return Answer.Ok(new Dictionary<string, object> { { "user_token", UserToken(user) } });
        }

        private Answer LoginKcAccount(Dictionary<string, object> req)
        {
            var user = this.AccountUser((string)req["user_name"]);
            if (user == null)
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorAccountNotFound } });
            }
            if (user.KcPassword != (string)req["password"])
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorWrongPassword } });
            }
            return Answer.Ok(new Dictionary<string, object> { { "user_token", UserToken(user) } });
        }

        /// <summary>The user holding the KC account of that name, whichever device made it; null if none does.</summary>
        private UserState AccountUser(string name)
        {
            return name == null ? null : this.Users.Values.FirstOrDefault(u => u.KcUserName == name);
        }

        /// <summary>The user agreed to a warning: the caution is lifted (a ban stays).</summary>
        private Answer UpdateCaution(Dictionary<string, object> req)
        {
            if (this.User != null && this.User.CautionType == 1)
            {
                this.User.CautionType = null;
            }
            return Answer.Ok(new Dictionary<string, object>());
        }

        /// <summary>"Sends" a 6-digit code to the mobile number: the stand-in prints it.</summary>
        private Answer GetVerifyCode(Dictionary<string, object> req)
        {
            object mobile;
            if (!req.TryGetValue("mobile_number", out mobile) || mobile == null)
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorAccountNotFound } });
            }
            this.VerifyCodes[(string)mobile] = this.random.Next(1000000).ToString("000000");
            Console.WriteLine("[server] verify code for " + mobile + ": " + this.VerifyCodes[(string)mobile]);
            return Answer.Ok(new Dictionary<string, object>());
        }

        private Answer CheckCode(string mobile, string code)
        {
            string sent;
            if (code == null || !this.VerifyCodes.TryGetValue(mobile, out sent) || sent != code)
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorWrongVerifyCode } });
            }
            return Answer.Ok(new Dictionary<string, object>());
        }

        private Answer ResetPassword(Dictionary<string, object> req)
        {
            var name = (string)req["account_name"];
            var user = this.AccountUser(name);
            if (user == null)
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorAccountNotFound } });
            }
            var check = this.CheckCode(name, req["verify_code"] as string);
            if (check.ResultType == 0)
            {
                user.KcPassword = (string)req["password"];
            }
            return check;
        }

        /// <summary>Links the user to a third-platform account: only a KC account's user_token names one here (no channel SDK).</summary>
        private Answer LinkThirdPlatform(Dictionary<string, object> req)
        {
            var token = req.ContainsKey("third_platform_token") ? req["third_platform_token"] as string : null;
            if (string.IsNullOrEmpty(token) || this.User.KcUserName == null || token != UserToken(this.User))
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorLinkRefused } });
            }
            return Answer.Ok(new Dictionary<string, object>());
        }

        /// <summary>Uses up an activation code given out: the user may play.</summary>
        private Answer ActiveGame(Dictionary<string, object> req)
        {
            if (!this.ActiveCodes.Remove(req["active_code"] as string ?? string.Empty))
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorActiveCodeNotExist } });
            }
            this.User.IsActive = true;
            return Answer.Ok(new Dictionary<string, object>());
        }

        /// <summary>The user's real name and identity card (checked by the client) are taken: the user is checked.</summary>
        private Answer VerifyUserIdentity(Dictionary<string, object> req)
        {
            this.User.IdentityChecked = true;
            return Answer.Ok(new Dictionary<string, object>());
        }

        private Answer CheckUserIsExist(Dictionary<string, object> req)
        {
            if (this.AccountUser((string)req["account_name"]) == null)
            {
                return Answer.Other(new Dictionary<string, object> { { "error_code", ErrorAccountNotFound } });
            }
            return Answer.Ok(new Dictionary<string, object>());
        }

        private Answer FetchHomeInfo(Dictionary<string, object> req)
        {
            var loginBonus = HomeHandlers.GiveLoginBonus(this.User);
            // Home after the main-play guide's last stages (the draw, the lesson) shows its summary; the next ends it
            if ((long)this.User.Status["tutorial_end_at"] == 0L && (bool)this.User.Status["tutorial_main_play_gacha"]
                && (bool)this.User.Status["tutorial_main_play_card_level_up"])
            {
                if (this.User.GuideSummaryShown)
                {
                    this.User.Status["tutorial_end_at"] = JobHandlers.Now();
                }
                this.User.GuideSummaryShown = true;
            }
            return Answer.Ok(new Dictionary<string, object> {
                { "login_bonus", loginBonus },
                { "user_model", new UserModelDiff(this.User).UserModel() },
                { "present_count", (long)this.User.Presents.Count },
                { "notice_info_unread_count", NoticeHandlers.Unread(this.User, 1) },
                { "notice_update_unread_count", NoticeHandlers.Unread(this.User, 2) },
                { "notice_bug_unread_count", NoticeHandlers.Unread(this.User, 3) },
                { "friend_approval_pendding_count", (long)FriendHandlers.Applicants(this).Count() },
                { "is_new_gacha", false },
                { "is_level_up_campaign", false },
                { "top_banner_list", EventHandlers.Banners() },
                { "live_campaign_list", LiveHandlers.Campaigns },
                { "live_event_list", EventHandlers.LiveEvents() },
                { "special_login_bonus_list", new List<object>() },
                { "idol_birthday_bonus", new List<object>() },
                { "appeal_notices", this.AppealNotices },
                { "mainte_idol_ids", new List<object>() },
                { "voice_condition_period", new List<object>() },
                { "voice_condition_idol_birthday", new List<object>() },
            });
        }

        private Answer KeepAlive(Dictionary<string, object> req)
        {
            this.User.TotalTimeOnline += 60;
            return Answer.Ok(new Dictionary<string, object> { { "total_time_online", (long)this.User.TotalTimeOnline } });
        }

        private static string UserToken(UserState user)
        {
            return "kc-" + user.UserId + "-" + user.KcUserName;
        }
    }
}
