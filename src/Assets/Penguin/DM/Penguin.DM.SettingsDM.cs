/*
 * Supplies data for the settings and profile screens: localized dialog strings from LocaleDM,
 * profile and birthday updates sent to the server, and lookups in the related-site, help-category,
 * guide-scene and live master tables. Profile updates trim and shorten their input, then send a
 * request whose success callback applies the returned user model through UserModelDiffDM before
 * the caller's callback runs. Help lookups query rows for the current platform together with rows
 * marked Platform.All, so one category can match two rows. The class holds no fields and reads
 * current values from UserDM, State.Inst, Config, PlatformDM and Clock on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// A static class with no fields, so each member works only from its arguments and from what
    /// other DM classes return at call time.
    /// </summary>
    public static class SettingsDM
    {
        public static string UserNameSettingTitle
        {
            get
            {
                return LocaleDM.GetText("userprofile", "ui_View_Common_DialogItem_UserDetailDialogItem_1");
            }
        }

        public static string UserNameSettingMessage
        {
            get
            {
                // The current UserDM.Name is formatted into the text on every read, so the message
                // follows name changes without any caching here.
                return LocaleDM.GetText("userprofile", "ui_View_Common_DialogItem_UserDetailDialogItem_2", UserDM.Name);
            }
        }

        public static string UseNameSettingErrorTitle
        {
            get
            {
                return LocaleDM.GetText("userprofile", "ui_View_Common_DialogItem_UserDetailDialogItem_3");
            }
        }

        public static string UserBirthdaySettingTitle
        {
            get
            {
                return LocaleDM.GetText("userprofile", "ui_View_UserProfile_BirthDayConfirmDialogItem_1");
            }
        }

        public static string UserBirthdaySettingMessage
        {
            get
            {
                // The month and day are read from UserDM on each get and passed in that order to
                // the localized template.
                return LocaleDM.GetText("userprofile", "ui_View_UserProfile_BirthDayConfirmDialogItem_2", UserDM.BirthMonth, UserDM.BirthDay);
            }
        }

        public static string UserBirthdayInputErrorTitle
        {
            get
            {
                return LocaleDM.GetText("userprofile", "ui_View_UserProfile_BirthDayConfirmDialogItem_4");
            }
        }

        /// <summary>
        /// Each call builds a new default BackgroundTheme; nothing is stored or shared between
        /// calls.
        /// </summary>
        public static BackgroundTheme GetBackgroundImageAssetTheme()
        {
            return new BackgroundTheme();
        }

        public static string GetCurrentLanguage()
        {
            // The code "ja" is a constant here; no setting or state is read.
            return "ja";
        }

        public static void SetCurrentLanguage(string languageCode)
        {
        }

        /// <summary>
        /// Checks and shortens the name and message, then sends one SetProfile request; success
        /// gets whether the name differs from UserDM.Name, and error gets a list of localized
        /// messages.
        /// </summary>
        public static void UpdateProfile(string name, string message, Action<bool> success, Action<IList<string>> error)
        {
            // Trim is called on name and later on message, so a null argument throws before any
            // request is built.
            string str = name.Trim();
            // The comparison uses the untrimmed input, so " Bob" against a stored "Bob" reports a
            // change even though the trimmed name sent is the same.
            bool flag = (name == UserDM.Name ? false : true);
            // A name that is empty after trimming calls error with one localized message and
            // returns, so no request is sent.
            if (str.Length <= 0)
            {
                IList<string> strs = new List<string>()
                {
                    LocaleDM.GetText("profile", "profile_error_massage_blank_word_user_name")
                };
                error(strs);
                return;
            }
            // An overlong name is cut, not rejected: with a limit of 10, a 14-character name keeps
            // its first 10 UTF-16 code units.
            if (str.Length > Constant.UserNameMaxLength)
            {
                str = str.Substring(0, Constant.UserNameMaxLength);
            }
            // The message is shortened before its lines are counted, so the line limit applies to
            // the already shortened text.
            string str1 = message.Trim();
            if (str1.Length > Constant.MessageMaxLength)
            {
                str1 = str1.Substring(0, Constant.MessageMaxLength);
            }
            // Lines are split on '\n' alone; with MessageMaxNumLines 2, "a\nb\nc" becomes "a\nb"
            // and the later lines are dropped.
            string[] strArrays = str1.Split(new char[] { '\n' });
            if ((int)strArrays.Length > Constant.MessageMaxNumLines)
            {
                str1 = string.Join("\n", ((IEnumerable<string>)strArrays).Take<string>(Constant.MessageMaxNumLines).ToArray<string>());
            }
            SetProfile setProfile = new SetProfile();
            SetProfileRequest setProfileRequest = new SetProfileRequest(str, str1);
            // The returned user model is applied before success runs, so the callback sees the
            // updated model.
            Action<SelmeVel.Structure.UserModelResponse> action = (SelmeVel.Structure.UserModelResponse res) => {
                UserModelDiffDM.UpdateUserModel(res.UserModel);
                success(flag);
            };
            // A recoverable server error carries a locale key, which is looked up with no format
            // arguments and wrapped in a one-item list so both error paths give the caller the
            // same shape.
            Action<SelmeVel.Structure.UserRecoverableExceptionResponse> list = (SelmeVel.Structure.UserRecoverableExceptionResponse res) => {
                IList<string> strs = new List<string>()
                {
                    LocaleDM.GetText(res.ErrorKey, new object[0])
                };
                error(strs);
            };
            setProfile.Send(setProfileRequest, action, list);
        }

        /// <summary>
        /// Returns up to two localized messages, one for the month and one for the day; an empty
        /// list means the pair passed.
        /// </summary>
        public static IList<string> ValidateBirthday(int month, int day)
        {
            List<string> nums = new List<string>();
            // Months that allow day 31.
            HashSet<int> ints = new HashSet<int>()
            {
                1,
                3,
                5,
                7,
                8,
                10,
                12
            };
            if (month <= 0 || month > 12)
            {
                nums.Add(LocaleDM.GetText("profile", "profile_birth_month_error"));
            }
            // February allows 29 because no year is known; for example (2,29) passes and (4,31)
            // adds only the day error. An out-of-range month uses the 30-day limit, so (13,15)
            // adds only the month error and (13,31) adds both.
            if (day <= 0 || (month == 2 ? day > 29 : ints.Contains(month) ? day > 31 : day > 30))
            {
                nums.Add(LocaleDM.GetText("profile", "profile_birth_day_error"));
            }
            return nums;
        }

        /// <summary>
        /// The month and day are sent as given without validation here, and only a success handler
        /// is passed to Send.
        /// </summary>
        public static void SetBirthday(int month, int day, Action success)
        {
            (new SetBirthday()).Send(new SetBirthdayRequest(month, day), (SelmeVel.Structure.UserModelResponse res) => {
                UserModelDiffDM.UpdateUserModel(res.UserModel);
                success();
            });
        }

        /// <summary>
        /// Changes only the name: the message sent is the one already in State.Inst.UserModel, so
        /// the stored message is kept. Unlike the other overload, success gets no name-change flag.
        /// </summary>
        public static void UpdateProfile(string name, Action success, Action<IList<string>> error)
        {
            string str = name.Trim();
            if (str.Length <= 0)
            {
                IList<string> strs = new List<string>()
                {
                    LocaleDM.GetText("profile", "profile_error_massage_blank_word_user_name")
                };
                error(strs);
                return;
            }
            if (str.Length > Constant.UserNameMaxLength)
            {
                str = str.Substring(0, Constant.UserNameMaxLength);
            }
            SetProfile setProfile = new SetProfile();
            SetProfileRequest setProfileRequest = new SetProfileRequest(str, State.Inst.UserModel.UserStatus.Message);
            Action<SelmeVel.Structure.UserModelResponse> action = (SelmeVel.Structure.UserModelResponse res) => {
                UserModelDiffDM.UpdateUserModel(res.UserModel);
                success();
            };
            Action<SelmeVel.Structure.UserRecoverableExceptionResponse> list = (SelmeVel.Structure.UserRecoverableExceptionResponse res) => {
                IList<string> strs = new List<string>()
                {
                    LocaleDM.GetText(res.ErrorKey, new object[0])
                };
                error(strs);
            };
            setProfile.Send(setProfileRequest, action, list);
        }

        public static IList<RelatedSite> GetRelatedSiteList()
        {
            // Rows are filtered by the platform tag from Config as channel_id and by type 'site',
            // in display_priority order; each row becomes a Name/Url pair.
            IEnumerable<RelatedSiteMaster.Row> rows = RelatedSiteMaster.Select("WHERE channel_id=? and type='site' ORDER BY display_priority", new object[] { Config.GetPlatFormTag() });
            return rows.Select<RelatedSiteMaster.Row, RelatedSite>((RelatedSiteMaster.Row row) => new RelatedSite(row.Name, row.Url)).ToList<RelatedSite>();
        }

        public static IList<RelatedSite> GetRelatedPrideList()
        {
            // Same query and mapping as GetRelatedSiteList, but for rows whose type is 'pride'.
            IEnumerable<RelatedSiteMaster.Row> rows = RelatedSiteMaster.Select("WHERE channel_id=? and type='pride' ORDER BY display_priority", new object[] { Config.GetPlatFormTag() });
            return rows.Select<RelatedSiteMaster.Row, RelatedSite>((RelatedSiteMaster.Row row) => new RelatedSite(row.Name, row.Url)).ToList<RelatedSite>();
        }

        public static HelpCategory GetHelpCategory(Penguin.DM.Dbapi.HelpCategory category)
        {
            // Both the platform-specific row and the Platform.All row can match; ORDER BY platform
            // then First keeps the row whose platform value sorts lowest. First throws
            // InvalidOperationException when no row matches.
            return HelpCategoryMaster.Select("WHERE category = ? AND platform IN (?, ?) ORDER BY platform", new object[] { category, PlatformDM.GetPlatform(), Platform.All }).Select<HelpCategoryMaster.Row, HelpCategory>((HelpCategoryMaster.Row row) => new HelpCategory(row.Category, row.Name)).First<HelpCategory>();
        }

        public static IList<HelpCategory> GetHelpCategoryList()
        {
            // The rows are loaded into a list once so the nested Any below can scan them
            // repeatedly.
            List<HelpCategoryMaster.Row> list = HelpCategoryMaster.Select("WHERE platform IN (?, ?) ORDER BY display_priority", new object[] { PlatformDM.GetPlatform(), Platform.All }).ToList<HelpCategoryMaster.Row>();
            // A Platform.All row is dropped when the same category also has a platform-specific
            // row. For example, category X with rows for All and the current platform keeps only
            // the latter, while category Y with only an All row keeps it.
            IEnumerable<HelpCategoryMaster.Row> rows = 
                from row in list
                where row.Platform != Platform.All || !list.Any<HelpCategoryMaster.Row>((HelpCategoryMaster.Row x) => x.Category == row.Category && x.Platform != Platform.All)
                select row;
            return rows.Select<HelpCategoryMaster.Row, HelpCategory>((HelpCategoryMaster.Row row) => new HelpCategory(row.Category, row.Name)).ToList<HelpCategory>();
        }

        public static bool IsTutorial(HelpCategory category)
        {
            // Uses the same row choice as GetHelpCategory and reports whether that row has a guide
            // scene set.
            return HelpCategoryMaster.Select("WHERE category = ? AND platform IN (?, ?) ORDER BY platform", new object[] { category.Category, PlatformDM.GetPlatform(), Platform.All }).First<HelpCategoryMaster.Row>().Guide.HasValue;
        }

        public static IList<TutorialImageDialogInfo> GetTutorialContents(HelpCategory category)
        {
            // The guide is taken from the same row choice as IsTutorial, and each GuideSceneMaster
            // row with that guide becomes one dialog entry in the order Select returns.
            GuideScene? guide = HelpCategoryMaster.Select("WHERE category = ? AND platform IN (?, ?) ORDER BY platform", new object[] { category.Category, PlatformDM.GetPlatform(), Platform.All }).First<HelpCategoryMaster.Row>().Guide;
            IEnumerable<GuideSceneMaster.Row> rows = GuideSceneMaster.Select("WHERE guide = ?", new object[] { guide });
            return rows.Select<GuideSceneMaster.Row, TutorialImageDialogInfo>((GuideSceneMaster.Row row) => new TutorialImageDialogInfo(row)).ToList<TutorialImageDialogInfo>();
        }

        public static void GetHelpDetail(HelpCategory category, Action<HelpDetail> success)
        {
            // Each branch delivers a HelpDetail through success: LiveInfo is built locally and
            // passed at once, privacy policy and terms of use are fetched from the server and
            // passed when the response arrives, and any other category points to a text asset.
            switch (category.Category)
            {
                case Penguin.DM.Dbapi.HelpCategory.LiveInfo:
                    {
                        success(new HelpDetail(category.Name, SettingsDM.GetLiveInfoDetail(), null));
                        return;
                    }
                case Penguin.DM.Dbapi.HelpCategory.PrivacyPolicy:
                case Penguin.DM.Dbapi.HelpCategory.TermsOfUse:
                    {
                        GetHelpDetail getHelpDetail = new GetHelpDetail();
                        GetHelpDetailRequest getHelpDetailRequest = new GetHelpDetailRequest(category.Category);
                        // The callback captures category, so the title comes from the caller's
                        // object and only the body comes from the response.
                        getHelpDetail.Send(getHelpDetailRequest, (SelmeVel.Structure.GetHelpDetailResponse res) => success(new HelpDetail(category.Name, res.Detail, null)));
                        return;
                    }
                default:
                    {
                        // The same platform row choice as GetHelpCategory supplies the asset path;
                        // Detail is left empty because the content comes from that asset.
                        HelpCategoryMaster.Row row = HelpCategoryMaster.Select("WHERE category = ? AND platform IN (?, ?) ORDER BY platform", new object[] { category.Category, PlatformDM.GetPlatform(), Platform.All }).First<HelpCategoryMaster.Row>();
                        success(new HelpDetail(category.Name, string.Empty, row.TextAssetPath));
                        return;
                    }
            }
        }

        public static string GetContactTitle()
        {
            // The contact strings come from EmbeddedTextDM, not from LocaleDM, so they are looked
            // up by these fixed keys.
            return EmbeddedTextDM.GetEmbeddedText("SettingDM.GetContactTitle");
        }

        public static string GetContactNo()
        {
            return EmbeddedTextDM.GetEmbeddedText("SettingDM.GetContactNo");
        }

        public static string GetCommonContactTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("SettingDM.GetCommonContactTitle");
        }

        public static string GetGameSettingstitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_GameSettingsDialogItem_1");
        }

        public static string GeGameSettingsResetTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_GameSettingsDialogItem_2");
        }

        public static string GeGameSettingsResetMessage()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_GameSettingsDialogItem_3");
        }

        public static string GetGameSettingsDownLoadTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_GameSettingsDialogItem_6");
        }

        public static string GetGameSettingsDownLoadMessage()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_GameSettingsDialogItem_7");
        }

        public static string GetGameSettingsGoTitleSceneTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_GoTitleScene_Title");
        }

        public static string GetGameSettingsGoTitleSceneMessage()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_GoTitleScene_Message");
        }

        public static string GetSettingsHelpOK()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_HelpItem_2");
        }

        public static string GetSettingsHelpTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_HelpListDialogItem_1");
        }

        public static string GetWhiteCustomButtonText()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_WhiteCustomButtonText");
        }

        public static string GetSettingsHelpNo()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_HelpListDialogItem_2");
        }

        public static string GetSettignsLiveTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsDialogItem_1");
        }

        public static string GetSettignsLiveResetTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsDialogItem_2");
        }

        public static string GetSettignsLiveResetMessage()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsDialogItem_3");
        }

        public static string GetSettignsLiveSpeedResetTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsDialogItem_4");
        }

        public static string GetSettignsLiveSpeedResetMessage()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsDialogItem_5");
        }

        public static string GetSettingsTimingPlus()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsTimingDialogItem_1");
        }

        public static string GetSettingsTimingMinus()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsTimingDialogItem_2");
        }

        public static string GetSettingsTimimgApplyNo()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsTimingDialogItem_3");
        }

        public static string GetSettingsTimimgApplyYes()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsTimingDialogItem_4");
        }

        public static string GetSettingsTimimgApplyCustom()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_LiveSettingsTimingDialogItem_5");
        }

        public static string GetSettingsRelatedSitesTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_RelatedSitesListDialogItem_1");
        }

        public static string GetSettingsRelatedSitesNo()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_RelatedSitesListDialogItem_2");
        }

        public static string GetUserItemListTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_UserItemListDialogItem_1");
        }

        public static string GetVirtualMoneyHistoryTitle(string path, string itemName)
        {
            // path and itemName are passed as format arguments to the localized template in that
            // order.
            return LocaleDM.GetText("settings", "ui_View_Settings_DialogItem_VirtualMoneyHistoryDialogItem_1", path, itemName);
        }

        private static string GetLiveInfoDetail()
        {
            // Selects lives that have a help order and whose display start is unset or earlier
            // than Clock.Timestamp, in help order. Each row fills the localized template with
            // name, lyrics, music and arrangement credits, and the template is fetched again for
            // each row.
            object[] array = LiveMaster.Select("WHERE help_live_info_order IS NOT NULL AND (help_live_info_display_start_at IS NULL OR help_live_info_display_start_at < ?) ORDER BY help_live_info_order", new object[] { Clock.Timestamp }).Select<LiveMaster.Row, string>(delegate(LiveMaster.Row row)
            {
                return string.Format(LocaleDM.GetText("help", "m_help_category_live_info_detail"), row.Name, row.LyricsBy, row.MusicBy, row.ArrangedBy);
            }).ToArray<string>();
            // Entries are joined with '\n', so the result is an empty string when no live matches.
            return string.Join("\n", array);
        }

        public static string GetChangeLanguageNo()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_LanguageDialogItem_1");
        }

        public static string GetChangeLanguageTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_LanguageDialogItem_2");
        }

        public static string GetChangeLanguageMessage()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_LanguageItem_2");
        }

        public static string GetSettingTitle()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_Settings_1");
        }

        public static string GetSettingDetail()
        {
            return LocaleDM.GetText("settings", "ui_View_Settings_Settings_2");
        }

        /// <summary>
        /// Holds either a Detail text or a TextAssetPath, depending on which branch of
        /// GetHelpDetail built it; the values are fixed once constructed.
        /// </summary>
        public class HelpDetail
        {
            public HelpDetail(string title, string detail, string textAssetPath = null)
            {
                this.Title = title;
                this.Detail = detail;
                this.TextAssetPath = textAssetPath;
            }

            public string Detail
            {
                get;
                private set;
            }

            public string TextAssetPath
            {
                get;
                private set;
            }

            public string Title
            {
                get;
                private set;
            }
        }

        public class RelatedSite
        {
            public RelatedSite(string name, string url)
            {
                this.Name = name;
                this.Url = url;
            }

            public string Name
            {
                get;
                private set;
            }

            public string Url
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Copies the id, name and message from UserDM when constructed, so later profile changes
        /// are not reflected. The birthday comes from the arguments and is formatted through the
        /// localized template.
        /// </summary>
        public class ProfileInfo
        {
            public ProfileInfo(int month, int day)
            {
                this.Id = UserDM.UserId;
                this.Name = UserDM.Name;
                this.Message = UserDM.Message;
                this.Birthday = LocaleDM.GetText("profile", "profile_birthday_format", month, day);
            }

            public string Birthday
            {
                get;
                private set;
            }

            public int Id
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string Name
            {
                get;
                private set;
            }
        }

        public class Language
        {
            public Language(string code, string name)
            {
                this.Code = code;
                this.Name = name;
            }

            public string Code
            {
                get;
                private set;
            }

            public string Name
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Pairs a Penguin.DM.Dbapi.HelpCategory value with its display name. The class shares that
        /// enum's simple name, so the file uses the full namespace whenever it means the enum.
        /// </summary>
        public class HelpCategory
        {
            public HelpCategory(Penguin.DM.Dbapi.HelpCategory category, string name)
            {
                this.Category = category;
                this.Name = name;
            }

            public Penguin.DM.Dbapi.HelpCategory Category
            {
                get;
                private set;
            }

            public string Name
            {
                get;
                private set;
            }
        }
    }
}
