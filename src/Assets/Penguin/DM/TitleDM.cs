/*
 * Gathers what the title and first-run screens need: sound cues, idol selection data, terms-of-use
 * state, account-link checks and many display strings. State comes from three shared stores:
 * PeLocalStorage for device-local flags and the saved title BGM, State.Inst and its UserModel for
 * server-held user status, and SelmeVelDM.UserDM. The two server calls, for favorite idol and for
 * terms of use, merge their response through UserModelDiffDM.UpdateUserModel before invoking the
 * caller's callback, so callers see the refreshed model. Text comes either from EmbeddedTextDM
 * under "TitleDM."-prefixed keys or from LocaleDM's "title" category, with a service name, idol
 * name, id or date inserted through string.Format. Everything is static and keeps no state of its
 * own, so each result reflects the shared stores at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SelmeVel;
using SelmeVel.Structure;
using Dbapi = Penguin.DM.Dbapi;
using SelmeVel.SVAPI;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class TitleDM
    {
        /// <summary>
        /// True once any tutorial flag value is stored on the device; SaveTutorialFlag writes 1, so
        /// after it runs this reads true.
        /// </summary>
        public static bool IsTutorialFlag
        {
            get
            {
                return PeLocalStorage.TutorialFlag != null;
            }
        }

        public static bool IsGachaTutorialReturned
        {
            get
            {
                // チュートリアルメインプレイガチャのみ 且つ ゲーム内チュートリアル最終試行前
                return !SelmeVelDM.UserDM.IsTutorialMainPlayClear && SelmeVelDM.UserDM.TutorialMainPlayGacha;
            }
        }

        /// <summary>
        /// Adds the two link counters from the server-held user status, and any positive total
        /// counts as linked: 0 Rennoto links and 1 Twitter link gives 1 &gt; 0, true, while 0 and 0
        /// gives false.
        /// </summary>
        public static bool HasAlreadyOuterServiceDataLinked
        {
            get
            {
                var rennotoDataLinked = State.Inst.UserModel.UserStatus.RennotoIdLinkCount;
                var twitterDataLinked = State.Inst.UserModel.UserStatus.TwitterLinkCount;
                return rennotoDataLinked + twitterDataLinked > 0;
            }
        }

        /// <summary>
        /// Each sound getter builds a fresh SoundCueInfo from a fixed cue name on every call, so
        /// changing a name here changes that sound for every caller of the getter.
        /// </summary>
        public static SoundCueInfo GetTitleEffectSoundCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0601");
        }

        public static SoundCueInfo GetDialogOpenSeCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0623");
        }

        public static SoundCueInfo GetDialogCloseSeCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0624");
        }

        public static SoundCueInfo GetIdolCardSelectCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0627");
        }

        /// <summary>
        /// カーソル移動SE
        /// </summary>
        public static SoundCueInfo GetCursorSelectCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0631");
        }

        public static SoundCueInfo GetDecisionSeCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0602");
        }

        public static SoundCueInfo GetCancelSeCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0604");
        }

        public static SoundCueInfo GetTapToStartSeCue()
        {
            return SoundCueInfo.SelmeVelCreate("se_0600");
        }

        /// <summary>
        /// Prefers the cue name saved in PeLocalStorage and falls back to the built-in name only
        /// when the stored value is null; a non-null stored value, even an empty one, is passed
        /// through unchanged.
        /// </summary>
        public static SoundCueInfo GetTitleBgmCue()
        {
            string cueName;
            if (PeLocalStorage.TitleBgmCue != null)
            {
                cueName = PeLocalStorage.TitleBgmCue;
            }
            else
            {
                cueName = "bgm_0000_001_";
            }
            return SoundCueInfo.SelmeVelCreate(cueName);
        }

        /// <summary>
        /// Unlike GetTitleBgmCue, this ignores any stored title BGM choice and returns the same
        /// fixed cue each time.
        /// </summary>
        public static SoundCueInfo GetFirstTitleBgmCue()
        {
            return SoundCueInfo.SelmeVelCreate("bgm_0009");
        }

        /// <summary>
        /// Draws one title-call cue by weighted lottery: the eleven individual voices each weigh 10
        /// and the combined cue weighs Dbapi.Constant.AllIdolTitleCallWeight, so each cue's chance
        /// is its weight divided by the sum of all twelve weights.
        /// </summary>
        public static SoundCueInfo GetTitleCallVoiceCue()
        {
            // 全員分も均等に選ばれやすくするために高めにしている
            var allVoiceWeight = 10;
            // 重みは、タイトルのキャラクターのボイス数に合わせて適当に
            var weight = new Dictionary<string, int>
            {
                {"vox_otoya_3010001", allVoiceWeight},
                {"vox_masato_3010001", allVoiceWeight},
                {"vox_natsuki_3010001", allVoiceWeight},
                {"vox_tokiya_3010001", allVoiceWeight},
                {"vox_ren_3010001", allVoiceWeight},
                {"vox_syo_3010001", allVoiceWeight},
                {"vox_cecil_3010001", allVoiceWeight},
                {"vox_reiji_3010001", allVoiceWeight},
                {"vox_ranmaru_3010001", allVoiceWeight},
                {"vox_ai_3010001", allVoiceWeight},
                {"vox_camus_3010001", allVoiceWeight},
                // 全員分
                {"se_0611", Dbapi.Constant.AllIdolTitleCallWeight},
            };

            // 抽選
            var totalWeight = weight.Sum(kvp =>  kvp.Value);
            // The draw is compared against running sums below, so every entry is reachable with
            // its stated weight only when the draw falls from 0 up to but not including
            // totalWeight.
            var lottoNumber = SelmeVel.UIRandom.Range(totalWeight);
            var sum = 0;
            string selectedCue = null;
            // Walks the entries, accumulating weights, and stops at the first whose running sum
            // exceeds the draw. With the first two entries at weight 10, a draw of 7 stops at the
            // first (7 < 10) and a draw of 15 passes it and stops at the second (15 < 20).
            // Enumeration order only decides which range each key covers, not its probability.
            foreach (var kvp in weight)
            {
                sum += kvp.Value;
                if (lottoNumber < sum)
                {
                    selectedCue = kvp.Key;
                    break;
                }
            }
            // If the draw is not below the total, no entry matches and selectedCue is still null
            // when it is passed here.
            return SoundCueInfo.SelmeVelCreate(selectedCue);
        }

        public static float GetTitleCallVoiceDelay()
        {
            return 1.05f;
        }

        /// <summary>
        /// A null or an empty user name both count as no profile set; a name made only of
        /// whitespace counts as set.
        /// </summary>
        public static bool IsSetProfile()
        {
            return !string.IsNullOrEmpty(SelmeVelDM.UserDM.Name);
        }

        /// <summary>
        /// Only null counts as unset; any non-null FavoriteIdol counts as chosen.
        /// </summary>
        public static bool IsSetFavoriteIdol()
        {
            return SelmeVelDM.UserDM.FavoriteIdol != null;
        }

        /// <summary>
        /// Sends the chosen idol's id to the server; callback is invoked only from the response
        /// handler, after the local model has been updated.
        /// </summary>
        public static void UpdateFavoriteIdol(Idol idol, Action callback)
        {
            var sifr = new SetInitialFavoriteIdol();
            sifr.Send(new SetInitialFavoriteIdolRequest(idol.IdolId), (res) =>
            {
                // Merges the server's user model first, because the next line reads FavoriteIdolId
                // from the merged model; reversing the two lines would look up the previous
                // favorite.
                UserModelDiffDM.UpdateUserModel(res.UserModel);

                // Caches the selected card id of the new favorite idol in State.Inst, found by
                // looking the favorite idol id up in UserIdolByIdolId.
                State.Inst.FavoriteIdolCardId = State.Inst.UserModel.UserIdolByIdolId[State.Inst.UserModel.UserStatus.FavoriteIdolId.Value].SelectedCardId;

                callback();
            });
        }

        /// <summary>
        /// Looks the idol up in the master table and puts its ResourceIdName into a fixed pattern:
        /// a ResourceIdName of "otoya" gives the cue "vox_otoya_3080001".
        /// </summary>
        public static SoundCueInfo GetFavoriteIdolSelectVoiceCue(Idol idol)
        {
            var idolMaster = Dbapi.IdolMaster.Get(idol.IdolId);
            var cueName = String.Format("vox_{0}_3080001", idolMaster.ResourceIdName);
            return SoundCueInfo.SelmeVelCreate(cueName);
        }

        /// <summary>
        /// Returns a new IdolProfile for the id on each call; nothing is cached here.
        /// </summary>
        public static IdolProfile GetIdolProfile(int idolId)
        {
            return new IdolProfile(idolId);
        }

        /// <summary>
        /// Pads the id to at least two digits with format "00": id 3 gives "idol_select_s_03", id
        /// 12 gives "idol_select_s_12" and id 123 keeps all three digits. GetIdolImagePath applies
        /// the same padding to the "_l_" name.
        /// </summary>
        public static string GetIdolSelectImagePath(Idol idol)
        {
            return string.Format("Textures/IdolSelect/idol_select_s_{0}", idol.IdolId.ToString("00"));
        }

        public static string GetIdolImagePath(Idol idol)
        {
            return string.Format("Textures/IdolSelect/idol_select_l_{0}", idol.IdolId.ToString("00"));
        }

        /// <summary>
        /// Holds only the id and name of one idol master row, copied at construction and read-only
        /// afterwards.
        /// </summary>
        public class Idol
        {
            /// <summary>
            /// Looks the master row up by id and delegates to the row constructor, so both paths
            /// fill the same two properties.
            /// </summary>
            public Idol(int idolId) : this(Dbapi.IdolMaster.Get(idolId))
            {
            }

            public Idol(Dbapi.IdolMaster.Row idolMaster)
            {
                this.IdolId = idolMaster.Id;
                this.Name = idolMaster.Name;
            }

            public int IdolId { get; private set; }
            public string Name { get; private set; }
        }

        public static IList<Idol> GetIdolList()
        {
            // Reads the master rows sorted by display_priority and wraps each one; new Idol(m.Id)
            // fetches the row again by id rather than reusing m. A new list is built each call, so
            // changes to it do not affect later calls.
            return Dbapi.IdolMaster.Select("ORDER BY display_priority").Select(m => new Idol(m.Id)).ToList();
        }

        /// <summary>
        /// Plain equality between the latest terms version held in State and the version recorded
        /// in the user's status; any difference, older or otherwise, counts as not read.
        /// </summary>
        public static bool IsReadLatestTermsOfUse()
        {
            return State.Inst.TermsOfUseLatestVersion == State.Inst.UserModel.UserStatus.TermsOfUseVersion;
        }

        /// <summary>
        /// Reports the latest terms version to the server, merges the returned user model and then
        /// calls callback. IsReadLatestTermsOfUse turns true afterwards only if the merged status
        /// now carries that version.
        /// </summary>
        public static void ReadLatestTermsOfUse(Action callback)
        {
            var rtou = new ReadTermsOfUse();
            rtou.Send(new ReadTermsOfUseRequest(State.Inst.TermsOfUseLatestVersion), (res) =>
            {
                UserModelDiffDM.UpdateUserModel(res.UserModel);

                callback();
            });
        }

        /// <summary>
        /// Both texts are read straight from State.Inst, so they hold whatever was stored there
        /// before the call.
        /// </summary>
        public static string GetTermsOfUseText()
        {
            return State.Inst.TermsOfUseText;
        }

        public static string GetPrivacyPolicyText()
        {
            return State.Inst.PrivacyPolicyText;
        }

        /// <summary>
        /// Pass-through values from ServerConfig, read at call time.
        /// </summary>
        public static string GetBuildId()
        {
            return ServerConfig.BuildId;
        }

        public static string GetServerEndpoint()
        {
            return ServerConfig.ServerEndpoint;
        }

        /// <summary>
        /// チュートリアルフラグを保存する
        /// </summary>
        public static void SaveTutorialFlag()
        {
            // Stores 1, but IsTutorialFlag tests only for non-null, so the stored value itself is
            // never compared.
            PeLocalStorage.TutorialFlag = 1;
        }

        /// <summary>
        /// Firebaseの初期化を行う
        /// 初回起動の場合、ダイアログ表示後にcallbackが呼ばれ、
        /// 2回目の起動以降は即座にcallbackが呼ばれる
        /// </summary>
        /// <param name="idolDialogAction">アイドルのダイアログを表示する処理</param>
        /// <param name="callback">この処理が終了した時の処理</param>
        public static void InitializeFirebase(Action<Action> idolDialogAction, Action callback)
        {
            // 2回目以降の試行の場合は通知の登録をすませたことにして、終了
            if (PeLocalStorage.FirstHomeViewed != null)
            {
                // The path is decided by FirstHomeViewed, not TutorialFlag. This method never sets
                // FirstHomeViewed, so the dialog path repeats on each call until that entry is
                // written.
                callback();
                return;
            }

            // プッシュ通知の登録行う
            idolDialogAction(() =>
            {
                // Runs only if idolDialogAction invokes the continuation it is given; if it never
                // does, neither push registration nor callback happens. Registration comes before
                // callback, so the caller continues only after it.
                InitializePushNotification();
                callback();
            });
        }

        /// <summary>
        /// プラットフォームのゲームサービスの初期化を行う
        /// </summary>
        public static void InitGameService()
        {
            // Delegates straight to PlatformGameService, with no checks or state of its own.
            PlatformGameService.InitGameService();
        }

        public static String GetDataRecoveryTitle()
        {
            // Each embedded-text getter passes its own string key; the key, not the method name,
            // selects the text, so renaming a method leaves its key unchanged.
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataRecoveryTitle");
        }

        public static String GetDataRecoveryMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataRecoveryMessage");
        }

        public static String GetCacheClearTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCacheClearTitle");
        }

        public static String GetCacheClearMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCacheClearMessage");
        }

        public static String GetCacheClearedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCacheClearedMessage");
        }

        /// <summary>
        /// This capacity-shortage pair uses its own keys, separate from the first-title
        /// storage-shortage pair further down.
        /// </summary>
        public static String GetCapacityShortageTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCapacityShortageTitle");
        }

        public static String GetCacheClearYesButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCacheClearYesButtonText");
        }

        public static string GetCacheClearNoButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCacheClearNoButtonText");
        }

        public static String GetCapacityShortageMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetCapacityShortageMessage");
        }

        public static String GetConnectionConfirmTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetConnectionConfirmTitle");
        }

        public static String GetConnectionConfirmMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetConnectionConfirmMessage");
        }

        public static String GetDownloadResultMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDownloadResultMessage");
        }

        public static String GetDownloadResultDialogTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDownloadResultDialogTitle");
        }

        public static String GetRetryConnectingTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRetryConnectingTitle");
        }

        public static String GetRetryConnectingMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRetryConnectingMessage");
        }

        /// <summary>
        /// The retry dialog's title, message and two button labels are separate keys, so each can
        /// change on its own.
        /// </summary>
        public static String GetRetryConnectingRetryButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRetryConnectingRetryButtonText");
        }

        public static String GetRetryConnectingBackToTitleButtonText()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRetryConnectingBackToTitleButtonText");
        }

        public static String GetExitConfirmMesasgeTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetExitConfirmMesasgeTitle");
        }

        public static String GetExitConfirmMesasge()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetExitConfirmMesasge");
        }

        public static String GetSnsCoinFreeString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetSnsCoinFreeString");
        }

        public static String GetSnsCoinPaymentString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetSnsCoinPaymentString");
        }

        /// <summary>
        /// Inserts lastLoginAt into placeholder {0} of the embedded text; string.Format renders it
        /// with the current culture unless the text carries a format specifier such as
        /// {0:yyyy/MM/dd}.
        /// </summary>
        public static String GetLastLoginAtString(DateTimeOffset lastLoginAt)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetLastLoginAtString");
            return string.Format(text, lastLoginAt);
        }

        /// <summary>
        /// The app version string goes into placeholder {0} of the embedded text as given.
        /// </summary>
        public static String GetAppVersionString(string appVersion)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetAppVersionString");
            return string.Format(text, appVersion);
        }

        /// <summary>
        /// Takes the current user's id from UserDM and defers to the int overload, so both give the
        /// same text for the same id.
        /// </summary>
        public static String GetUserIDString()
        {
            return GetUserIDString(SelmeVelDM.UserDM.UserId);
        }

        /// <summary>
        /// Formats the numeric id into the embedded text: with text "ID: {0}" and id 1234 the
        /// result is "ID: 1234".
        /// </summary>
        public static String GetUserIDString(int userId)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetUserIDString");
            return string.Format(text, userId);
        }

        public static String GetJasracNumberIosString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetJasracNumberIosString");
        }

        public static String GetJasracNumberAndroidString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetJasracNumberAndroidString");
        }

        /// <summary>
        /// The idol name goes into {0} of the confirmation message; the yes, no and title labels
        /// below take no arguments.
        /// </summary>
        public static String GetFavoriteIdolMessage(string idolName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetFavoriteIdolMessage");
            return string.Format(text, idolName);
        }

        public static String GetFavoriteIdolYes()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetFavoriteIdolYes");
        }

        public static String GetFavoriteIdolNo()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetFavoriteIdolNo");
        }

        public static String GetFavoriteIdolTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetFavoriteIdolTitle");
        }

        /// <summary>
        /// LocaleDM getters read from the "title" category, and those taking serviceName insert it
        /// into placeholder {0} of the looked-up text.
        /// </summary>
        public static String GetDataLinkTitle()
        {
            return LocaleDM.GetText("title", "m_title_datalink_tile");
        }

        public static String GetTwitterString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterString");
        }

        public static String GetRennoToIdString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennoToIdString");
        }

        public static String GetGooglePlayGameServiceString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetGooglePlayGameServiceString");
        }

        public static String GetGameCenterString()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetGameCenterString");
        }

        /// <summary>
        /// The service name is supplied by the caller; this class does not choose it for the linked
        /// or not-linked label.
        /// </summary>
        public static String GetLinkedServiceString(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_linked_service_string"), serviceName);
        }

        public static String GetNotLinkedServiceString(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_notlinked_service_string"), serviceName);
        }

        public static String GetDataUnlinkConfirmTitle(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_data_unlink_confirm_title"), serviceName);
        }

        public static String GetDataUnlinkConfirmUser()
        {
            return LocaleDM.GetText("title", "m_title_data_unlink_confirm_user");
        }

        public static String GetDataUnlinkConfirmMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_data_unlink_confirm_message"), serviceName);
        }

        public static String GetDataUnlinkConfirmWarningMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_data_unlink_confirm_warning_message"), serviceName);
        }

        public static String GetDataUnlinkResultTitle(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_data_unlink_result_title"), serviceName);
        }

        public static String GetDataUnlinkResultUser()
        {
            return LocaleDM.GetText("title", "m_title_data_unlink_result_user");
        }

        public static String GetDataUnlinkResultMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_data_unlink_result_message"), serviceName);
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryConfirmTitle()
        {
            // Recovery texts come from EmbeddedTextDM while the neighbouring replace and start
            // texts come from LocaleDM, so a wording change must be made in the store that the
            // method in question reads.
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryConfirmTitle");
        }

        public static String GetDataLinkRecoveryConfirmLinkedUser()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryConfirmLinkedUser");
        }

        public static String GetDataLinkRecoveryConfirmMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryConfirmMessage");
        }

        public static String GetDataLinkReplaceConfirmTitle(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_replace_confirm_title"), serviceName);
        }

        public static String GetDataLinkReplaceConfirmCurrentUser()
        {
            return LocaleDM.GetText("title", "m_title_datalink_replace_confirm_current_user");
        }

        public static String GetDataLinkReplaceConfirmLinkedUser()
        {
            return LocaleDM.GetText("title", "m_title_datalink_replace_confirm_linked_user");
        }

        public static String GetDataLinkReplaceConfirmMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_replace_confirm_message"), serviceName);
        }

        public static String GetDataLinkReplaceConfirmWarningMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_replace_confirm_warning_message"), serviceName);
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryUserConfirmCurrentUser()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryUserConfirmCurrentUser");
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryUserConfirmLinkedUser()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryUserConfirmLinkedUser");
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryUserConfirmMessage(string serviceName)
        {
            // Unlike the other recovery texts, this one takes serviceName and fills {0} of the
            // embedded text.
            return String.Format(EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryUserConfirmMessage"), serviceName);
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryUserConfirmWarningMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryUserConfirmWarningMessage");
        }

        public static String GetDataLinkReplaceResultTitle(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_replace_result_title"), serviceName);
        }

        public static String GetDataLinkReplaceResultCurrentUser()
        {
            return LocaleDM.GetText("title", "m_title_datalink_replace_result_current_user");
        }

        public static String GetDataLinkReplaceResultMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_replace_result_message"), serviceName);
        }

        public static String GetDataLinkReplaceResultNoticeMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_replace_result_notice_message"), serviceName);
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryResultTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryResultTitle");
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryResultUser()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryResultUser");
        }

        /// <summary>
        /// d-m#74530データ復旧不可能ID閲覧時の手用文言
        /// </summary>
        /// <remarks>
        /// この文言は他では使われないのでハードコードする
        /// </remarks>
        public static String GetDataLinkRecoveryResultMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetDataLinkRecoveryResultMessage");
        }

        public static String GetDataLinkStartConfirmTitle(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_start_confirm_title"), serviceName);
        }

        public static String GetDataLinkStartConfirmUser()
        {
            return LocaleDM.GetText("title", "m_title_datalink_start_confirm_user");
        }

        public static String GetDataLinkStartConfirmMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_start_confirm_message"), serviceName);
        }

        public static String GetDataLinkStartResultTitle(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_start_result_title"), serviceName);
        }

        public static String GetDataLinkStartResulttUser()
        {
            return LocaleDM.GetText("title", "m_title_datalink_start_result_user");
        }

        /// <summary>
        /// These start-result, failure and error getters drop the Get prefix but work the same way:
        /// LocaleDM text from "title", with serviceName in {0} where a parameter exists.
        /// </summary>
        public static String DataLinkStartResultMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_start_result_message"), serviceName);
        }

        public static String DataLinkStartResultNoticeMessage(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_start_result_notice_message"), serviceName);
        }

        /// <summary>
        /// DataLinkFailedTitle and DataLinkErrorTitle read the same key, so both titles show
        /// identical text.
        /// </summary>
        public static String DataLinkFailedTitle()
        {
            return LocaleDM.GetText("title", "ui_View_Title_SupportDataLinkDialogItem_1");
        }

        public static String DataLinkFailed(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_failed"), serviceName);
        }

        public static String DataLinkErrorTitle()
        {
            return LocaleDM.GetText("title", "ui_View_Title_SupportDataLinkDialogItem_1");
        }

        public static String DataLinkError(string serviceName)
        {
            return string.Format(LocaleDM.GetText("title", "m_title_datalink_error"), serviceName);
        }

        /// <summary>
        /// Puts serviceName into {0} of the embedded platform text.
        /// </summary>
        public static string GetPlatformText(string serviceName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformText");
            return String.Format(text, serviceName);
        }

        public static String GetSupportDataLinkRecoveryDialogTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetSupportDataLinkRecoveryDialogTitle");
        }

        /// <summary>
        /// Twitter, Rennoto ID and platform link results each come as a title and message pair from
        /// EmbeddedTextDM, with no arguments.
        /// </summary>
        public static String GetTwitterLinkedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterLinkedTitle");
        }

        public static String GetTwitterLinkedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterLinkedMessage");
        }

        public static String GetTwitterNotLinkedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterNotLinkedTitle");
        }

        public static String GetTwitterNotLinkedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterNotLinkedMessage");
        }

        public static String GetTwitterApiErrorTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterApiErrorTitle");
        }

        public static String GetTwitterApiErrorMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterApiErrorMessage");
        }

        public static String GetRennotoIdLinkedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennotoIdLinkedTitle");
        }

        public static String GetRennotoIdLinkedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennotoIdLinkedMessage");
        }

        public static String GetRennotoIdNotLinkedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennotoIdNotLinkedTitle");
        }

        public static String GetRennotoIdNotLinkedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennotoIdNotLinkedMessage");
        }

        public static String GetRennotoIdApiErrorTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennotoIdApiErrorTitle");
        }

        public static String GetRennotoIdApiErrorMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetRennotoIdApiErrorMessage");
        }

        public static String GetPlatformLinkedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformLinkedTitle");
        }

        public static String GetPlatformLinkedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformLinkedMessage");
        }

        public static String GetPlatformNotLinkedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformNotLinkedTitle");
        }

        public static String GetPlatformNotLinkedMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformNotLinkedMessage");
        }

        /// <summary>
        /// Support dialog and terms-of-use dialog labels, all embedded text with no arguments.
        /// </summary>
        public static String GetSuppotDialogTopTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetSuppotDialogTopTitle");
        }

        public static String GetTermOfUseTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTermOfUseTitle");
        }

        public static string GetTermOfUseYes()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTermOfUseYes");
        }

        public static string GetTermOfUseNo()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTermOfUseNo");
        }

        /// <summary>
        /// Both game-service login error texts come from LocaleDM under the "title" category rather
        /// than from embedded text.
        /// </summary>
        public static String GetGameServiceLoginErrorTitle()
        {
            return LocaleDM.GetText("title", "m_title_achievement_gpgs_login_error_title");
        }

        public static String GetGameServiceLoginErrorMessage()
        {
            return LocaleDM.GetText("title", "m_title_achievement_gpgs_login_error_message");
        }

        /// <summary>
        /// Storage-shortage texts for the first title screen, kept under keys separate from
        /// GetCapacityShortageTitle and GetCapacityShortageMessage.
        /// </summary>
        public static String GetFirstTitleStrageShortageTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetFirstTitleStrageShortageTitle");
        }

        public static String GetFirstTitleStrageShortageMessage()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetFirstTitleStrageShortageMessage");
        }

        public static String GetTwitterLoginFailedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterLoginFailedTitle");
        }

        /// <summary>
        /// Each login-failure message formats serviceName into {0}, while its matching title takes
        /// no argument.
        /// </summary>
        public static String GetTwitterLoginFailedMessage(string serviceName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetTwitterLoginFailedMessage");
            return String.Format(text, serviceName);
        }

        public static String GetKlabidLoginFailedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetKlabidLoginFailedTitle");
        }

        public static String GetKlabidLoginFailedMessage(string serviceName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetKlabidLoginFailedMessage");
            return String.Format(text, serviceName);
        }

        public static String GetPlatformLoginFailedTitle()
        {
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformLoginFailedTitle");
        }

        public static String GetPlatformLoginFailedMessage(string serviceName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetPlatformLoginFailedMessage");
            return String.Format(text, serviceName);
        }

        /// <summary>
        /// The account login title and message both insert serviceName into {0} of their embedded
        /// texts.
        /// </summary>
        public static String GetAccountLoginTitle(string serviceName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetAccountLoginTitle");
            return String.Format(text, serviceName);
        }

        public static String GetAccountLoginMessage(string serviceName)
        {
            var text = EmbeddedTextDM.GetEmbeddedText("TitleDM.GetAccountLoginMessage");
            return String.Format(text, serviceName);
        }

        public static string GetNotifyRecommendDialogTitle()
        {
            // OSにダイアログを表示するメッセージなのでアイドル名はつけない
            return EmbeddedTextDM.GetEmbeddedText("TitleDM.GetNotifyRecommendDialogTitle");
        }

        private static void InitializePushNotification()
        {
        }
    }
}
