/*
 * Turns the trigger rows for a scene into displayable notice objects and hands them, one trigger
 * type at a time, to InfoTriggerSubject.OnInfoTrigger. PushInfoTrigger reads the trigger settings
 * and the scene's rows in display-priority order, fetches each trigger's integer values through
 * InfoTriggerCoreDM, and maps those values to one of the nested info classes. The constructors of
 * those classes decode the packed integers and resolve text, assets, voices and items from master
 * data and State.Inst. A counter captured by PushInfoTrigger tracks how many triggers could still
 * appear, and closeCallback runs once that count reaches zero. LogAppReview separately sends the
 * user's review answer to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
namespace Penguin.DM
{
    public partial class InfoTriggerDM
    {
        /// <summary>
        /// Entry point for one scene, optionally narrowed to a sub-scene. When the scene has no
        /// trigger rows, it calls closeCallback at once. Otherwise it dispatches each row's trigger
        /// and leaves closeCallback to the shared countdown below. Each trigger whose values
        /// produce info objects goes to InfoTriggerSubject.OnInfoTrigger together with a cleanup
        /// action and the not-shown callback. From there, completion of displayed triggers depends
        /// on what the receiver does with those delegates.
        /// </summary>
        public static void PushInfoTrigger( string sceneName, string subSceneName = null, System.Action closeCallback = null )
        {
            // A null or empty scene name is logged and the method returns without calling
            // closeCallback, so a caller waiting on that callback gets no notification on this
            // path.
            if ( string.IsNullOrEmpty( sceneName ) )
            {
                PeLogger.Error( "Invalid scene name: " + sceneName );
                return;
            }

            // All setting rows are loaded once and turned into an array, because the loop below
            // searches them once per scene row.
            var settings = Dbapi.InfoTriggerSettingMaster.Select().ToArray();

            IEnumerable<Dbapi.InfoTriggerSceneMaster.Row> sceneMasters;
            // A missing sub-scene selects rows whose sub_scene column is NULL; SQL needs IS NULL
            // for this, because comparing with = against NULL never matches. Both queries order by
            // display_priority ascending, which fixes the order in which triggers are dispatched
            // below.
            if ( string.IsNullOrEmpty( subSceneName ) )
            {
                sceneMasters = Dbapi.InfoTriggerSceneMaster.Select( "WHERE scene = ? AND sub_scene IS NULL ORDER BY display_priority ASC", sceneName );
            }
            else
            {
                sceneMasters = Dbapi.InfoTriggerSceneMaster.Select( "WHERE scene = ? AND sub_scene = ? ORDER BY display_priority ASC", sceneName, subSceneName );
            }

            // The number of scene rows seeds the countdown that the not-shown callback decrements.
            // The lambda captures the variable itself, so every invocation sees the decrements
            // made by earlier ones.
            var infoTriggerCount = sceneMasters.Count();
            // With no rows for this scene nothing can be shown, so closeCallback runs immediately
            // when given, and no settings or values are looked at further.
            if ( infoTriggerCount == 0 )
            {
                if ( closeCallback != null )
                    closeCallback();
                return;
            }

            //triggerが出ている間に、表示が出来なくなったら呼んで
            System.Action<Dbapi.InfoTrigger> callbackWhenThisTriggerIsNotShown = info =>
            {
                // When a trigger turns out not to be displayable, the matching login or birthday
                // bonus in the home state is set to null. The DailyLoginBonusReward,
                // MemorialLoginBonusReward, EventLoginBonusReward, NoStampEventLoginBonusReward,
                // UserBirthday and IdolBirthday constructors read exactly these fields. Other
                // trigger types leave the home state as it is, and nothing is cleared while
                // HomeState is null.
                if ( State.Inst.HomeState != null )
                {
                    switch ( info )
                    {
                        case Dbapi.InfoTrigger.DailyLoginBonusReward:
                            State.Inst.HomeState.LoginBonus = null;
                            break;
                        case Dbapi.InfoTrigger.MemorialLoginBonusReward:
                            State.Inst.HomeState.MemorialLoginBonus = null;
                            break;
                        case Dbapi.InfoTrigger.EventLoginBonusReward:
                            State.Inst.HomeState.SpecialLoginBonus = null;
                            break;
                        case Dbapi.InfoTrigger.UserBirthday:
                            State.Inst.HomeState.UserBirthdayBonus = null;
                            break;
                        case Dbapi.InfoTrigger.IdolBirthday:
                            State.Inst.HomeState.IdolBirthdayBonus = null;
                            break;
                    }
                }

                // The pre-decrement makes closeCallback fire on the report that takes the count
                // from 1 to 0. Example: with three scene rows, two reports take the count 3 to 2
                // to 1 without running it, and only the third report runs it. Each trigger may
                // report at most once, or the count reaches zero before every trigger has been
                // accounted for.
                if ( --infoTriggerCount == 0 )
                {
                    if ( closeCallback != null )
                        closeCallback();
                }
            };

            // Rows are handled in display_priority order, and each row's trigger is dispatched
            // before the next row is read.
            foreach ( var master in sceneMasters )
            {
                // Single requires exactly one setting row per trigger type. It throws when none or
                // more than one matches, which ends the loop after the earlier triggers have
                // already been dispatched.
                var setting = settings.Where( s => s.InfoTrigger == master.InfoTrigger ).Single();
                // master.IsSinglePush is passed along with the setting. Each entry of the returned
                // sequence becomes one info object in the branches below, one-to-one.
                var tmpValues = InfoTriggerCoreDM.GetValues( setting, master.IsSinglePush ); //不定値を取得
                // The cleanup delegate captures this iteration's setting, which is declared inside
                // the loop body, so each trigger's delegate deletes that trigger's own values
                // rather than the last row's. This method only hands the delegate to OnInfoTrigger
                // and never runs it itself.
                var deleteTmpValuesCallback = new System.Action( () => InfoTriggerCoreDM.DeleteValues( setting ) ); //必要な終了処理を実行した後に呼ぶ

                //不定値が存在しない時
                if ( tmpValues.Count() <= 0 )
                {
                    //このtriggerが出せなくなったのを通知
                    callbackWhenThisTriggerIsNotShown( setting.InfoTrigger );
                    // Moving to the next row here keeps OnInfoTrigger from ever receiving an empty
                    // array for this trigger.
                    continue;
                }

                // Each case maps the values into one info class and forwards the array together
                // with the trigger type. The select is deferred, so the constructors run during
                // ToArray, and an exception from a constructor leaves PushInfoTrigger before that
                // trigger is forwarded.
                switch ( setting.InfoTrigger )
                {
                    case Dbapi.InfoTrigger.LoveLevelUp:
                        {
                            var infoList = from tmp in tmpValues
                                           select new LoveLevelUpInfo( tmp );
                            // ToArray runs the deferred select, building one info object per value
                            // in the order the values were returned; every case below follows the
                            // same pattern.
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.LoveLevelStageUp:
                        {
                            var infoList = from tmp in tmpValues
                                           select new LoveLevelStageChangeInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.FriendshipLevelUp:
                        {
                            var infoList = from tmp in tmpValues
                                           select new FriendShipRankStageChangeInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.UserLevelUp:
                        {
                            var infoList = from tmp in tmpValues
                                           select new UserRankUpInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.StillImageTotalReward:
                        {
                            var infoList = from tmp in tmpValues
                                           select new StillTotalRewardInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.LivePermanentUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new LiveMusicUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.StoryMainChapterUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new MainStoryChapterUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.MissionReward:
                        {
                            var infoList = from tmp in tmpValues
                                           select new MissionRewardInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.SuitUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new SuitUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.SuitBundleUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new SuitBundleUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.HomeVoiceMotionUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new HomeVoiceMotionSetUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.StorySideUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new SideStoryUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.StorySideBundleUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new SideStoryBundleUnLockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.StoryFirstReadReward:
                        {
                            var infoList = from tmp in tmpValues
                                           select new StoryFirstReadRewardInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.DailyLoginBonusReward:
                        {
                            // The daily, memorial, event-stamp and user-birthday cases ignore the
                            // value itself. Every entry builds an identical object from
                            // State.Inst.HomeState, so the number of values only decides how many
                            // copies are forwarded.
                            var infoList = from tmp in tmpValues
                                           select new DailyLoginBonusReward();
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.MemorialLoginBonusReward:
                        {
                            var infoList = from tmp in tmpValues
                                           select new MemorialLoginBonusReward();
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.EventLoginBonusReward:
                        {
                            // A value of 0 selects the stamp-card form built from all stamp
                            // bonuses. Any other value is used as the id of one special login
                            // bonus and builds the no-stamp form. The casts give both branches of
                            // the conditional the common type IInfoTrigger.
                            var infoList = from tmp in tmpValues
                                           select ( tmp == 0 ) ? ( IInfoTrigger ) new EventLoginBonusReward() : ( IInfoTrigger ) new NoStampEventLoginBonusReward( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.UserBirthday:
                        {
                            var infoList = from tmp in tmpValues
                                           select new UserBirthday();
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.IdolBirthday:
                        {
                            var infoList = from tmp in tmpValues
                                           select new IdolBirthday( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.ReviewInduction:
                        {
                            // The review prompt is forwarded only when at least one related site
                            // exists, because ReviewInduction takes its URL from the first entry
                            // of the same list. An empty list counts the trigger as not shown.
                            var relatedSiteList = SettingsDM.GetRelatedPrideList();
                            var isRelatedSiteCountGreaterThanZero = relatedSiteList.Count > 0;
                            if( isRelatedSiteCountGreaterThanZero )
                            {
                                var infoList = from tmp in tmpValues
                                               select new ReviewInduction();
                                InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            }
                            else
                            {
                                callbackWhenThisTriggerIsNotShown( setting.InfoTrigger );
                            }
                            break;
                        }

                    case Dbapi.InfoTrigger.EventMarathonMissionClear:
                        {
                            var infoList = from tmp in tmpValues
                                           select new EventMarathonMissionClearInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.EventMarathonClear:
                        {
                            var infoList = from tmp in tmpValues
                                           select new EventMarathonClearInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.EventMarathonPointRewardItem:
                        {
                            var infoList = from tmp in tmpValues
                                           select new EventMarathonPointRewardItemInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.EventMarathonPointRewardStory:
                        {
                            var infoList = from tmp in tmpValues
                                           select new EventMarathonPointRewardStoryInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    case Dbapi.InfoTrigger.BackgroundImageUnlock:
                        {
                            var infoList = from tmp in tmpValues
                                           select new BackgroundImageUnlockInfo( tmp );
                            InfoTriggerSubject.OnInfoTrigger( setting.InfoTrigger, infoList.ToArray(), deleteTmpValuesCallback, callbackWhenThisTriggerIsNotShown );
                            break;
                        }

                    // A trigger type without a case throws, so any new InfoTrigger value in the
                    // scene table needs a matching case here. Rows later in priority order are not
                    // dispatched once this throws.
                    default:
                        throw new Exception( "Unknown InfoTrigger type: " + setting.InfoTrigger );
                }
            }
        }

        /// <summary>
        /// アプリレビュー回答を送る処理。実際のアプリ遷移とは異なる
        /// </summary>
        public static void LogAppReview( bool reviewed, System.Action onSuccess )
        {
            // The platform value from PlatformDM goes into the request together with the reviewed
            // flag.
            var platform = PlatformDM.GetPlatform();

            // A new SendAppReview object is created on each call, so each answer goes out as its
            // own request.
            var api = new SelmeVel.SVAPI.SendAppReview();
            // onSuccess is invoked inside the response callback, not after Send returns. The
            // response object is not inspected, and a null onSuccess is skipped.
            api.Send( new SelmeVel.Structure.SendAppReviewRequest( reviewed, platform ), res =>
            {
                if ( onSuccess != null )
                    onSuccess();
            } );
        }

        /// <summary>
        /// Notice for one idol's love level rising. Like every info class in this file, it assigns
        /// its values only in its constructor through private setters and exposes them through
        /// IInfoTrigger and RewardEffectDM.IRewardEffect.
        /// </summary>
        public class LoveLevelUpInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public RGBA IdolColor
            {
                get;
                private set;
            }

            public int BeforeRank
            {
                get;
                private set;
            }

            public int AfterRank
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            /// <summary>
            /// The value packs afterRank * CurrentLoveLevelCoefficient + idolId: the remainder
            /// gives the idol and the quotient the new level. With a coefficient of 1000, 5012
            /// gives idol 12 at level 5, and BeforeRank becomes 4. The idol id must stay below the
            /// coefficient for this split to hold.
            /// </summary>
            public LoveLevelUpInfo( int idolIdAndAfterRank )
            {
                var idolId = idolIdAndAfterRank % InfoTriggerCoreDM.CurrentLoveLevelCoefficient;
                var afterRank = idolIdAndAfterRank / InfoTriggerCoreDM.CurrentLoveLevelCoefficient;

                var idol = Dbapi.IdolMaster.Get( idolId );
                this.IdolColor = new RGBA( idol.ThemeColor );
                this.AfterRank = afterRank;
                this.BeforeRank = afterRank - 1;

                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_LoveLevelUp_1", idol.Name, afterRank );
                // The message is built by appending parts. First comes the base line, then the
                // hint of the first stage row at exactly the new level whose hint is not empty,
                // then the level of the next higher hinted row. Example: at level 5, with hinted
                // rows at 5 and 10, both parts are added and the second names level 10; with no
                // hinted row above 5, the last part is left out.
                var currentLoveLevelSetting = Dbapi.IdolLoveLevelStageMaster.Select( "WHERE love_level = ?", afterRank ).FirstOrDefault( x => !string.IsNullOrEmpty( x.Hint ) );
                if ( currentLoveLevelSetting != null )
                {
                    this.Message += LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_LoveLevelUp_2", currentLoveLevelSetting.Hint );
                }

                // Rows above the new level are ordered ascending, so FirstOrDefault picks the
                // nearest hinted level rather than any later one.
                var nextLoveLevelSetting = Dbapi.IdolLoveLevelStageMaster.Select( "WHERE love_level > ? order by love_level", afterRank ).FirstOrDefault( x => !string.IsNullOrEmpty( x.Hint ) );
                if ( nextLoveLevelSetting != null )
                {
                    this.Message += LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_LoveLevelUp_3", nextLoveLevelSetting.LoveLevel );
                }

                this.MainEffectAssetPath   = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath     = "Effects/Notice/Prefabs/05110200";
                this.AuraEffectAssetPath   = "Effects/Notice/Prefabs/05110201";
                // MainEffectTrigger carries the idol's resource id name, while the three effect
                // paths are the same for every idol.
                this.MainEffectTrigger     = idol.ResourceIdName;
            }
        }

        /// <summary>
        /// Notice for an idol reaching a new love-level stage. It is staged with the suit of the
        /// idol's selected card, a stage voice motion and a waiting motion. UIEffectAssetPath and
        /// AuraEffectAssetPath are never assigned here, so they stay null.
        /// </summary>
        public class LoveLevelStageChangeInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public Suit Suit
            {
                get;
                private set;
            }

            public VoiceMotion VoiceMotion
            {
                get;
                private set;
            }

            public VoiceMotion WaitMotion
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            /// <summary>
            /// Decodes the same packing as LoveLevelUpInfo: the remainder is the idol and the
            /// quotient is the new level.
            /// </summary>
            public LoveLevelStageChangeInfo( int idolIdAndAfterRank )
            {
                var idolId = idolIdAndAfterRank % InfoTriggerCoreDM.CurrentLoveLevelCoefficient;
                var afterRank = idolIdAndAfterRank / InfoTriggerCoreDM.CurrentLoveLevelCoefficient;
                // The idol's selected card in the user model decides both the suit and the waiting
                // motion.
                var cardMasterId = State.Inst.UserModel.UserIdolByIdolId[ idolId ].SelectedCardId;

                this.Suit = Live2DDM.GetSuit( cardMasterId );
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05110100";
                // The trigger is the suit's idol id formatted with at least two digits: 5 becomes
                // "05" and 12 stays "12".
                this.MainEffectTrigger = Suit.IdolId.ToString( "00" );


                this.VoiceMotion = Live2DDM.GetLoveLevelStageChangeVoiceMotion( idolId, afterRank );
                this.WaitMotion = Live2DDM.GetWaitingVoiceMotion( Live2DDM.Mode.Home, cardMasterId );
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_LeveLevel_Stage_Change_Info", Dbapi.IdolMaster.Get( idolId ).Name );
            }
        }

        /// <summary>
        /// Notice for a friendship rank change between two idols. It uses the first idol's selected
        /// card for the suit and the waiting motion. The UI and aura effect paths stay null.
        /// </summary>
        public class FriendShipRankStageChangeInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public Suit Suit
            {
                get;
                private set;
            }

            public VoiceMotion VoiceMotion
            {
                get;
                private set;
            }

            public VoiceMotion WaitMotion
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            /// <summary>
            /// This id packs the pair in the opposite order from the love-level values: idolId *
            /// IdolFriendshipIdCoefficient + targetIdolId. With a coefficient of 100, 712 gives
            /// idol 7 and target idol 12. The whole packed id is also the key into
            /// UserIdolFriendshipById, so the level comes from user state, not from the value.
            /// </summary>
            public FriendShipRankStageChangeInfo( int idolFriendshipId )
            {
                var idolId = idolFriendshipId / Constant.IdolFriendshipIdCoefficient;
                var targetIdolId = idolFriendshipId % Constant.IdolFriendshipIdCoefficient;

                var idol = Dbapi.IdolMaster.Get( idolId );
                var targetIdol = Dbapi.IdolMaster.Get( targetIdolId );
                var friendShipRank = UserDM.UserIdolFriendshipById[ idolFriendshipId ].FriendshipLevel;

                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_FriendShipRankStageChange", idol.Name, targetIdol.Name, friendShipRank );
                int cardMasterId = State.Inst.UserModel.UserIdolByIdolId[ idolId ].SelectedCardId;
                this.Suit = Live2DDM.GetSuit( cardMasterId );
                this.MainEffectAssetPath   = "Effects/Notice/Prefabs/05110100";
                this.MainEffectTrigger     = Suit.IdolId.ToString( "00" );


                // The voice motion is looked up with both idols and the friendship level read
                // above.
                this.VoiceMotion = Live2DDM.GetFriendshipRankStageChangeVoiceMotion( idolId, targetIdolId, friendShipRank );
                this.WaitMotion = Live2DDM.GetWaitingVoiceMotion( Live2DDM.Mode.Home, cardMasterId );
            }
        }

        /// <summary>
        /// Notice for the user's level rising by one. It reports the old and new level, the live
        /// point figures and a fixed story point reward.
        /// </summary>
        public class UserRankUpInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            /// <summary>
            /// The parts are peeled from the top down: first the quotient by LevelCoefficient, then
            /// the remainder split again by CurrentLivepointCoefficient. With coefficients of
            /// 1,000,000 and 1,000, the value 12,045,030 gives level 12 and remainder 45,030, which
            /// splits into basic point 45 and current point 30. Each part must stay below its
            /// coefficient, or the parts overlap.
            /// </summary>
            public UserRankUpInfo( int levelAndLivePoint )
            {
                //userLevelAndLivePoint = level * InfoTriggerCoreDM.LevelCoefficient + basicLivePointInBeforeLevel * InfoTriggerCoreDM.CurrentLivepointCoefficient + currentLevelLivePoint
                var afterLevel = levelAndLivePoint / InfoTriggerCoreDM.LevelCoefficient;
                var basicLivePointInBeforeLevel = ( levelAndLivePoint % InfoTriggerCoreDM.LevelCoefficient ) / InfoTriggerCoreDM.CurrentLivepointCoefficient;
                var currentLevelLivePoint = ( levelAndLivePoint % InfoTriggerCoreDM.LevelCoefficient ) % InfoTriggerCoreDM.CurrentLivepointCoefficient;

                // Both the previous and the new level rows are read, so the row for afterLevel - 1
                // must exist. The message always presents the change as afterLevel - 1 to
                // afterLevel.
                var beforeLevelLivePointLimit = Dbapi.UserLevelMaster.Get( afterLevel - 1 ).LivePointLimit;
                var afterLivePointLimit = Dbapi.UserLevelMaster.Get( afterLevel ).LivePointLimit;

                // The localized template depends on this argument order: old level, new level,
                // current point, old limit, basic point, new limit, story points per level-up,
                // highlight color and the story point inline image text.
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_UserRankUp", afterLevel - 1, afterLevel, currentLevelLivePoint, beforeLevelLivePointLimit, basicLivePointInBeforeLevel, afterLivePointLimit, Constant.StoryMainPointPerUserLevelUp, Constant.PositiveStringColor, LocaleDM.GetText( "story", Constant.StoryMainPointInlineImageTagDicKey ) );
                this.RewardThumbnailAssetPath   = Constant.StoryMainPointThumbnailAssetPath;
                this.MainEffectAssetPath        = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath          = "Effects/Notice/Prefabs/05110500";
                this.AuraEffectAssetPath        = "Effects/Notice/Prefabs/05110501";
            }
        }

        /// <summary>
        /// Reward notice for reaching a still-image acquisition total. The value is the total
        /// itself and also the key into StillImageAcquisitionRewardMaster.
        /// </summary>
        public class StillTotalRewardInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public StillTotalRewardInfo( int stillImageAcquisitionTotal )
            {
                var reward = Dbapi.StillImageAcquisitionRewardMaster.Get( stillImageAcquisitionTotal );
                // The explicit cast throws InvalidCastException if ToIItem returns an IItem of
                // another type, so this reward has to resolve to a RewardItem.
                var rewardItem = ( RewardItem ) ItemDM.ToIItem( reward.ItemType, reward.ItemId, reward.ItemGrade, reward.ItemAmount );
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_StillTotalReward", stillImageAcquisitionTotal, rewardItem.InlineImageTag, rewardItem.Amount );
                this.RewardThumbnailAssetPath = rewardItem.ThumbnailAssetPath;
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110300";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110301";
            }
        }

        /// <summary>
        /// Notice for a live song becoming permanently playable, keyed by live id. The name and
        /// jacket path come from the live row.
        /// </summary>
        public class LiveMusicUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string JacketAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public LiveMusicUnLockInfo( int liveId )
            {
                var live = Dbapi.LiveMaster.Get( liveId );
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_LiveMusicUnLock", live.Name );
                this.JacketAssetPath = live.JacketImageAssetPath;
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110700";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110701";
            }
        }

        /// <summary>
        /// Notice for a main story chapter unlock; the value is the chapter number.
        /// </summary>
        public class MainStoryChapterUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo CueInfo
            {
                get;
                private set;
            }

            public MainStoryChapterUnLockInfo( int chapterId )
            {
                // Only the first part row of the chapter supplies the name, and First throws when
                // the chapter has no rows.
                var chapterName = Dbapi.StoryMainPartMaster.Select( "WHERE chapter_no = ?", chapterId ).First().StoryName;
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_MainStoryChapterUnLock", chapterId, chapterName );
                this.ContentIconAssetPath = "Textures/UI/ContentBoard/ui_lesson_047";
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
                // The voice cue is chosen for the user's favorite idol, not for anything in the
                // chapter.
                this.CueInfo = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.StoryUnlock, SelmeVelDM.UserDM.FavoriteIdol.IdolId );
            }
        }

        /// <summary>
        /// Reward notice for a cleared mission, keyed by mission id.
        /// </summary>
        public class MissionRewardInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public MissionRewardInfo( int missionId )
            {
                // All mission rows are selected and then filtered in memory; First throws if no
                // row has this id.
                var missionMaster = Dbapi.MissionMaster.Select().Where( row => row.Id == missionId ).First();
                var missionRewardItem = ( RewardItem ) ItemDM.ToIItem( missionMaster.RewardItemType, missionMaster.RewardItemId, missionMaster.RewardItemGrade, missionMaster.RewardItemAmount );
                // The mission's Detail is itself a format string, filled with its Condition before
                // it goes into the localized template. Example: a detail containing {0} with
                // condition 10 yields that text with 10 in place of {0}.
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_MissionReward", string.Format( missionMaster.Detail, missionMaster.Condition ), missionRewardItem.InlineImageTag, missionRewardItem.Amount );
                this.RewardThumbnailAssetPath = missionRewardItem.ThumbnailAssetPath;
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110300";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110301";
            }
        }

        /// <summary>
        /// Notice for a suit unlock, keyed by card master id. The idol, theme color, voice cue and
        /// effect trigger all come from the card's idol.
        /// </summary>
        public class SuitUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public Idol Idol
            {
                get;
                private set;
            }

            public RGBA IdolColor
            {
                get;
                private set;
            }

            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo CueInfo
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public SuitUnLockInfo( int cardMasterId )
            {
                var idolId = Dbapi.CardMaster.Get( cardMasterId ).IdolId;
                var idol = new Idol( idolId );
                this.Idol = idol;
                this.IdolColor = new RGBA( Dbapi.IdolMaster.Get( idolId ).ThemeColor );
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_SuitUnLock" );
                this.ContentIconAssetPath = "Textures/UI/ContentBoard/ui_lesson_046";
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
                this.CueInfo = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.SuitUnlock, idolId );
                this.MainEffectTrigger = Dbapi.IdolMaster.Get( idolId ).ResourceIdName;
            }
        }

        /// <summary>
        /// Builds exactly the same fields as SuitUnLockInfo from a card master id, including the
        /// same message key, icon and effects. It is the separate type that the bundle trigger case
        /// constructs.
        /// </summary>
        public class SuitBundleUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public Idol Idol
            {
                get;
                private set;
            }

            public RGBA IdolColor
            {
                get;
                private set;
            }

            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo CueInfo
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public SuitBundleUnLockInfo( int cardMasterId )
            {
                var idolId = Dbapi.CardMaster.Get( cardMasterId ).IdolId;
                var idol = new Idol( idolId );
                this.Idol = idol;
                this.IdolColor = new RGBA( Dbapi.IdolMaster.Get( idolId ).ThemeColor );
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_SuitUnLock" );
                this.ContentIconAssetPath = "Textures/UI/ContentBoard/ui_lesson_046";
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
                this.CueInfo = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.SuitUnlock, idolId );
                this.MainEffectTrigger = Dbapi.IdolMaster.Get( idolId ).ResourceIdName;
            }
        }

        /// <summary>
        /// Notice for a home voice and motion set unlock, keyed by a VoiceMotionConditionCardMaster
        /// id. The condition row's CardId, not the id passed in, selects the suit and the waiting
        /// motion, and the row itself selects the new voice motion. The UI and aura paths stay
        /// null.
        /// </summary>
        public class HomeVoiceMotionSetUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public Suit Suit
            {
                get;
                private set;
            }

            public VoiceMotion VoiceMotion
            {
                get;
                private set;
            }

            public VoiceMotion WaitMotion
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public HomeVoiceMotionSetUnLockInfo( int voiceMotionConditionCardId )
            {
                var voiceMotionConditionCardMaster = Dbapi.VoiceMotionConditionCardMaster.Get( voiceMotionConditionCardId );
                this.Suit = Live2DDM.GetSuit( voiceMotionConditionCardMaster.CardId );
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_HomeVoiceMotionSetUnLock" );
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05110100";
                this.MainEffectTrigger = Suit.IdolId.ToString( "00" );
                this.WaitMotion = Live2DDM.GetWaitingVoiceMotion( Live2DDM.Mode.Home, voiceMotionConditionCardMaster.CardId );
                this.VoiceMotion = Live2DDM.GetNewVoiceMotion( voiceMotionConditionCardMaster );
            }
        }

        /// <summary>
        /// Notice for a side story unlock keyed by card master id. The episode shown comes from the
        /// user's state for that card.
        /// </summary>
        public class SideStoryUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public int CardMasterId
            {
                get;
                private set;
            }

            public RGBA IdolColor
            {
                get;
                private set;
            }

            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public Idol Idol
            {
                get;
                private set;
            }

            public StorySelectSideDM.SideStoryEpisode SideStoryEpisode
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo CueInfo
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public SideStoryUnLockInfo( int cardMasterId )
            {
                this.CardMasterId = cardMasterId;

                // The user's card record supplies StorySideNo, the episode that both the message
                // and SideStoryEpisode refer to.
                var userCardUnique       = State.Inst.UserModel.UserCardUniqueByCardId[ cardMasterId ];
                var cardMaster           = Dbapi.CardMaster.Get( cardMasterId );
                // Counting every side story row of the card decides between the numbered message
                // and the one-episode message below.
                var storySideCountInCard = Dbapi.StorySideMaster.Select( "WHERE card_id = ?", cardMasterId ).Count();

                var idolName      = Dbapi.IdolMaster.Get( cardMaster.IdolId ).Name;
                var cardItemName  = ItemDM.GetCardItemNameWithoutRarity( idolName, cardMaster.Name );

                // Any count other than one, zero included, uses the numbered message. Example: a
                // card with three side stories and StorySideNo 2 names episode 2, while a card
                // with a single side story gets the text without a number.
                if ( storySideCountInCard != 1 )
                {
                    this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_SideStoryUnLock", cardItemName, userCardUnique.StorySideNo );
                }
                else
                {
                    this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_SideStoryUnLock_OneEpisodeOnly", cardItemName );
                }

                this.Idol                = new Idol( cardMaster.IdolId );
                this.IdolColor           = new RGBA( Dbapi.IdolMaster.Get( cardMaster.IdolId ).ThemeColor );
                // The episode row is fetched by card id and the user's StorySideNo, so it matches
                // the episode named in the message.
                this.SideStoryEpisode    = new StorySelectSideDM.SideStoryEpisode( Dbapi.StorySideMaster.Get( cardMaster.Id, userCardUnique.StorySideNo ) );
                this.ContentIconAssetPath = "Textures/UI/ContentBoard/ui_lesson_044";
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
                this.CueInfo = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.StoryUnlock, Idol.IdolId );
                this.MainEffectTrigger = Dbapi.IdolMaster.Get( cardMaster.IdolId ).ResourceIdName;
            }
        }

        /// <summary>
        /// Uses the same message logic as SideStoryUnLockInfo but is keyed by a side story row id.
        /// The episode number comes from the row's EpisodeNo rather than from user card state. It
        /// carries no Idol or episode object.
        /// </summary>
        public class SideStoryBundleUnLockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public RGBA IdolColor
            {
                get;
                private set;
            }

            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo CueInfo
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public SideStoryBundleUnLockInfo( int storySideMasterId )
            {
                // First throws if no side story row has this id; the row's CardId then leads to
                // the card and its idol.
                var sideStoryMaster = Dbapi.StorySideMaster.Select( "WHERE id = ?", storySideMasterId ).First();
                var cardMaster = Dbapi.CardMaster.Get( sideStoryMaster.CardId );

                var storySideCountInCard = Dbapi.StorySideMaster.Select( "WHERE card_id = ?", sideStoryMaster.CardId ).Count();

                var idolName      = Dbapi.IdolMaster.Get( cardMaster.IdolId ).Name;
                var cardItemName  = ItemDM.GetCardItemNameWithoutRarity( idolName, cardMaster.Name );

                if ( storySideCountInCard != 1 )
                {
                    this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_SideStoryUnLock", cardItemName, sideStoryMaster.EpisodeNo );
                }
                else
                {
                    this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_SideStoryUnLock_OneEpisodeOnly", cardItemName );
                }

                this.IdolColor = new RGBA( Dbapi.IdolMaster.Get( cardMaster.IdolId ).ThemeColor );
                this.ContentIconAssetPath = "Textures/UI/ContentBoard/ui_lesson_044";
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
                this.CueInfo = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.StoryUnlock, cardMaster.IdolId );
                this.MainEffectTrigger = Dbapi.IdolMaster.Get( cardMaster.IdolId ).ResourceIdName;
            }
        }

        /// <summary>
        /// Reward notice for the first reading of a story. The value packs the story type and, for
        /// side stories, the side story row id.
        /// </summary>
        public class StoryFirstReadRewardInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            /// <summary>
            /// The quotient by StoryTypeCoefficient is cast to StoryType, and the remainder is the
            /// side story id. With a coefficient of 100000, the value 200345 gives type value 2 and
            /// id 345; which story type value 2 names depends on the StoryType enum.
            /// </summary>
            public StoryFirstReadRewardInfo( int i )
            {
                var storyType   = ( StoryType ) ( i / InfoTriggerCoreDM.StoryTypeCoefficient );
                string storyTypeText, loveText, snsCoinInlineTag, snsCoinUnit;
                snsCoinInlineTag = LocaleDM.GetText( "item", Constant.SnsCoinInlineImageTagDicKey );
                snsCoinUnit = LocaleDM.GetText( "item", "item_name_sns_coin" );

                // loveText stays empty for main and event stories, so the template receives an
                // empty string there; only side stories add the love reward line.
                loveText = string.Empty;
                int getSnsCoinAmount = 0;
                if ( storyType == StoryType.Main )
                {
                    storyTypeText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_StoryMain" );
                    getSnsCoinAmount = Constant.StoryMainRewardSnsCoin;
                }
                else if ( storyType == StoryType.Side )
                {
                    storyTypeText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_StorySide" );
                    // Side stories grant the side-story coin amount and also look up the love
                    // reward, which needs the side story row id taken from the remainder.
                    getSnsCoinAmount = Constant.StorySideRewardSnsCoin;

                    //ラブ獲得コメント有り
                    var sideStoryMasterId = i % InfoTriggerCoreDM.StoryTypeCoefficient;
                    // The side story row supplies the love amount and, through its CardId, the
                    // card and idol whose name appears in the love text.
                    var sideStoryMaster = Dbapi.StorySideMaster.Select( "WHERE id = ?", sideStoryMasterId ).First();
                    var cardMaster = Dbapi.CardMaster.Get( Dbapi.StorySideMaster.Select( "WHERE id = ?", sideStoryMasterId ).First().CardId );
                    var idolMaster = Dbapi.IdolMaster.Get( cardMaster.IdolId );
                    loveText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_LoveReward", idolMaster.Name, sideStoryMaster.IdolLove );

                }
                else if ( storyType == StoryType.Event )
                {
                    storyTypeText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_StoryEvent" );
                    getSnsCoinAmount = Constant.StoryEventRewardSnsCoin;
                }
                else
                {
                    // Any other story type throws, and the exception leaves PushInfoTrigger from
                    // inside its ToArray call.
                    throw new Exception( "Invalid Story Type: " + storyType );
                }

                this.RewardThumbnailAssetPath   = Constant.SnsCoinThumbnailAssetPath;
                this.MainEffectAssetPath        = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath          = "Effects/Notice/Prefabs/05110300";
                this.AuraEffectAssetPath        = "Effects/Notice/Prefabs/05110301";
                // The coin amount is passed as a string, alongside the inline image tag and the
                // unit text looked up in the item locale table.
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_StoryFirstReadReward", storyTypeText, loveText, snsCoinInlineTag, snsCoinUnit, getSnsCoinAmount.ToString() );
            }
        }

        /// <summary>
        /// Daily login bonus notice built entirely from State.Inst.HomeState.LoginBonus, with the
        /// normal login bonus sound and a login voice.
        /// </summary>
        public class DailyLoginBonusReward : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo OpenSE
            {
                get;
                private set;
            }

            public SoundCueInfo OpenVoice
            {
                get;
                private set;
            }

            public DailyLoginBonusReward()
            {
                // HomeState.LoginBonus is read directly, so it must still be set when this object
                // is built; the not-shown callback in PushInfoTrigger is what clears it.
                var rewardItem = ItemDM.ToIItem( State.Inst.HomeState.LoginBonus.Item );
                this.RewardThumbnailAssetPath   = rewardItem.ThumbnailAssetPath;
                this.Message                    = LocaleDM.GetText( "login_bonus", "m_login_bonus_description", rewardItem.Amount );
                this.MainEffectAssetPath        = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath          = "Effects/Home/Prefabs/04110100";
                this.AuraEffectAssetPath        = "Effects/Home/Prefabs/04110101";
                this.OpenSE                     = SoundDM.GetCueInfo( SoundEvent.LoginBonusNormal );
                // The login voice is chosen for the favorite idol's id and does not depend on the
                // reward.
                this.OpenVoice                  = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.LoginBonus, UserDM.FavoriteIdol.IdolId );
            }
        }

        /// <summary>
        /// Stamp-card view of the special login bonuses. Message and the three effect paths are
        /// never assigned, so they stay null.
        /// </summary>
        public class EventLoginBonusReward : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public List<LoginBonusDM.EventLoginBonus> EventLoginBonus
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo OpenSE
            {
                get;
                private set;
            }

            public EventLoginBonusReward()
            {
                // Only entries with IsStamp set are kept, ordered by Id so the display order does
                // not depend on the order in HomeState, and each is converted by
                // LoginBonusDM.ToEventLoginBonus. With no stamp entries the object still exists,
                // holding an empty list.
                this.EventLoginBonus = State.Inst.HomeState.SpecialLoginBonus
                    .Where( s => s.IsStamp == true )
                    .OrderBy( s => s.Id )
                    .Select( LoginBonusDM.ToEventLoginBonus )
                    .ToList();
                this.OpenSE = SoundDM.GetCueInfo( SoundEvent.LoginBonusSpecial );
            }
        }

        /// <summary>
        /// Notice for one special login bonus without a stamp card, chosen by the id passed in from
        /// PushInfoTrigger.
        /// </summary>
        public class NoStampEventLoginBonusReward : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo OpenSE
            {
                get;
                private set;
            }

            public NoStampEventLoginBonusReward( int id )
            {
                // The first SpecialLoginBonus entry whose Id equals the value is used.
                var specialLoginBonus = State.Inst.HomeState.SpecialLoginBonus
                    .FirstOrDefault( s => s.Id == id );
                // The day's item wraps around the item list, at index (Day - 1) modulo the list
                // length. Example: with 7 items, day 1 picks index 0, day 7 picks index 6 and day
                // 8 picks index 0 again. The list must not be empty, since a length of zero makes
                // the modulo throw DivideByZeroException.
                var item = specialLoginBonus.ItemList[ ( specialLoginBonus.Day - 1 ) % specialLoginBonus.ItemList.Count ];
                var rewardItem                  = ItemDM.ToIItem( item ) as RewardItem;
                // The reward text joins inline tag, name, amount and unit with no separators, and
                // the template places it after the bonus title.
                var rewardItemText              = rewardItem.InlineImageTag + rewardItem.Name + rewardItem.Amount + rewardItem.Unit;
                this.RewardThumbnailAssetPath   = rewardItem.ThumbnailAssetPath;
                this.Message                    = LocaleDM.GetText( "login_bonus", "m_special_login_bonus_description", specialLoginBonus.Title, rewardItemText );
                this.MainEffectAssetPath        = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath          = "Effects/Home/Prefabs/04110300";
                this.AuraEffectAssetPath        = "Effects/Home/Prefabs/04110301";
                this.OpenSE                     = SoundDM.GetCueInfo( SoundEvent.LoginBonusSpecial );
            }
        }

        /// <summary>
        /// Memorial login bonus notice. Unlike the other notices, its Message is the bonus Title
        /// from HomeState used as is, with no localized template.
        /// </summary>
        public class MemorialLoginBonusReward : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo SoundSE
            {
                get;
                private set;
            }

            public MemorialLoginBonusReward()
            {
                // HomeState.MemorialLoginBonus must still be set here; the not-shown callback in
                // PushInfoTrigger is what sets it to null.
                this.RewardThumbnailAssetPath = ItemDM.ToIItem( State.Inst.HomeState.MemorialLoginBonus.Item ).ThumbnailAssetPath;
                this.Message = State.Inst.HomeState.MemorialLoginBonus.Title;
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Home/Prefabs/04110300";
                this.AuraEffectAssetPath = "Effects/Home/Prefabs/04110301";
                this.SoundSE = SoundDM.GetCueInfo( SoundEvent.LoginBonusSpecial );
            }
        }

        /// <summary>
        /// Birthday notice for the user, staged with the favorite idol's selected card. VoiceMotion
        /// is explicitly null, so only the waiting motion is provided.
        /// </summary>
        public class UserBirthday : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string UserName
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectTrigger
            {
                get;
                private set;
            }

            public Suit Suit
            {
                get;
                private set;
            }

            public VoiceMotion VoiceMotion
            {
                get;
                private set;
            }

            public VoiceMotion WaitMotion
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo SoundSE
            {
                get;
                private set;
            }


            public UserBirthday()
            {
                // The reward comes from HomeState.UserBirthdayBonus, which must be set at this
                // point, and the cast requires it to resolve to a RewardItem.
                var rewardItem = ( RewardItem ) ItemDM.ToIItem( State.Inst.HomeState.UserBirthdayBonus.Item );
                // The card id and the idol id both come from the favorite idol, so this notice is
                // always staged with the user's favorite.
                var cardId = UserDM.FavoriteIdol.SelectedCardId;
                var idolId = UserDM.FavoriteIdol.IdolId;
                this.Suit = Live2DDM.GetSuit( cardId );
                this.MainEffectTrigger      = Suit.IdolId.ToString( "00" );
                this.VoiceMotion            = null;
                this.WaitMotion             = Live2DDM.GetWaitingVoiceMotion( Live2DDM.Mode.Home, cardId );
                this.UserName               = UserDM.Name;
                this.Message                = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_UserBirthday", this.UserName, rewardItem.InlineImageTag, rewardItem.Name, rewardItem.Amount, rewardItem.Unit );
                this.MainEffectAssetPath    = "Effects/Notice/Prefabs/05110902";
                this.UIEffectAssetPath      = "Effects/Notice/Prefabs/05110900";
                this.AuraEffectAssetPath    = "Effects/Notice/Prefabs/05110901";
                this.SoundSE                = SoundDM.GetCueInfo( SoundEvent.LoginBonusSpecial );
            }
        }

        /// <summary>
        /// Birthday notice for one idol, keyed by idol id, with idol-specific textures, a
        /// background theme and a voice picked from the birthday voice conditions.
        /// </summary>
        public class IdolBirthday : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public Suit Suit
            {
                get;
                private set;
            }

            public VoiceMotion BirthdayIdolVoiceMotion
            {
                get;
                private set;
            }

            public VoiceMotion WaitMotion
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public string HappyBirthdayAssetPath
            {
                get;
                private set;
            }

            public string NameRibbonAssetPath
            {
                get;
                private set;
            }

            public string DateBalloonAssetPath
            {
                get;
                private set;
            }

            public BackgroundTheme BackgroundTheme
            {
                get;
                private set;
            }

            public IdolBirthday( int idolId )
            {
                // The first birthday bonus entry for this idol provides the reward; First throws
                // when HomeState.IdolBirthdayBonus has none for it.
                var rewardItem = ( RewardItem ) ItemDM.ToIItem( State.Inst.HomeState.IdolBirthdayBonus.Where( row => row.IdolId == idolId ).First().Item );

                int idolLoveLevelStage = IdolDM.GetIdolLoveLevelStage( idolId );
                // The idol's selected card gives both the suit and the waiting motion. The waiting
                // motion is set before the voice choice because it serves as the fallback there.
                var cardId = State.Inst.UserModel.UserIdolByIdolId[idolId].SelectedCardId;
                this.Suit = Live2DDM.GetSuit( cardId );
                this.WaitMotion = Live2DDM.GetWaitingVoiceMotion( Live2DDM.Mode.Home, cardId );

                // BirthdayIdolVoiceMotion is assigned only when the dictionary has an entry for
                // this idol; otherwise it keeps its default of null.
                if ( State.Inst.HomeState.VoiceConditionIdolBirthday.ContainsKey( idolId ) )
                {
                    // A condition qualifies when it targets this idol and its required stage is at
                    // or below the idol's current love-level stage. Example: at stage 3,
                    // conditions for stages 1 and 3 qualify and one for stage 4 does not.
                    // Random.Next(count) returns an index from 0 to count - 1, so each qualifying
                    // condition is equally likely; with none, the waiting motion is reused.
                    var voiceConditionList =
                        State.Inst.HomeState.VoiceConditionIdolBirthday[ idolId ]
                        .Where( row => row.ToIdolId == idolId && row.LoveLevelStage.Value <= idolLoveLevelStage )
                        .ToList();
                    if ( voiceConditionList.Count > 0 )
                        this.BirthdayIdolVoiceMotion = VoiceMotion.SelmeVelCreate( voiceConditionList[ new System.Random().Next( voiceConditionList.Count ) ].VoiceMotionId );
                    else
                        this.BirthdayIdolVoiceMotion = this.WaitMotion;
                }

                this.Message                = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_IdolBirthday", rewardItem.InlineImageTag, rewardItem.Name, rewardItem.Amount, rewardItem.Unit );
                this.MainEffectAssetPath    = "Effects/Notice/Prefabs/05111002";
                this.UIEffectAssetPath      = "Effects/Notice/Prefabs/05111000";
                this.AuraEffectAssetPath    = "Effects/Notice/Prefabs/05111001";
                this.BackgroundTheme        = new BackgroundTheme( idolId, true );
                // {0:D2} pads the idol id to two digits, so idol 7 maps to birthday_logo_07 and
                // idol 12 to birthday_logo_12. The name and date textures follow the same naming.
                this.HappyBirthdayAssetPath = string.Format( "Textures/Birthday/birthday_logo_{0:D2}", idolId );
                this.NameRibbonAssetPath    = string.Format( "Textures/Birthday/birthday_name_{0:D2}", idolId );
                this.DateBalloonAssetPath   = string.Format( "Textures/Birthday/birthday_date_{0:D2}", idolId );
            }
        }

        /// <summary>
        /// Prompt that asks the user for a review, with a title, a message and two button labels
        /// from the locale table. All three effect paths are empty strings rather than null.
        /// </summary>
        public class ReviewInduction : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string Title
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string YesButtonText
            {
                get;
                private set;
            }

            public string NoButtonText
            {
                get;
                private set;
            }

            public string ReviewUrl
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public ReviewInduction()
            {
                this.Title                  = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_ReviewInduction_4" );
                this.Message                = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_ReviewInduction_1" );
                this.YesButtonText          = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_ReviewInduction_2" );
                this.NoButtonText           = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_ReviewInduction_3" );

                // ReviewUrl is the first related site's Url and stays null when the list is empty;
                // PushInfoTrigger builds this object only after checking that the list is not
                // empty.
                var relatedSiteList = SettingsDM.GetRelatedPrideList();
                var relatedSiteCount = relatedSiteList.Count;
                if ( relatedSiteCount > 0 )
                {
                    this.ReviewUrl = relatedSiteList.First().Url;
                }

                this.MainEffectAssetPath    = string.Empty;
                this.UIEffectAssetPath      = string.Empty;
                this.AuraEffectAssetPath    = string.Empty;
            }
        }

        /// <summary>
        /// Reward notice for clearing the current mission of an event marathon, keyed by the user's
        /// event marathon id.
        /// </summary>
        public class EventMarathonMissionClearInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            /// <summary>
            /// 報酬アイコンのアセットパス
            /// </summary>
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public EventMarathonMissionClearInfo( int eventMarathonId )
            {
                // The mission is the user's current mission for that marathon, looked up in the
                // live event's mission list; First throws if the list does not contain it.
                var mission = State.Inst.LiveEventMarathon.MissionList.First( m => m.Id == SelmeVelDM.UserDM.UserEventMarathonById[ eventMarathonId ].CurrentMissionId );

                string missionText;
                // The mission text depends on the mission type. Score-rank missions show the rank
                // string for Condition cast to LiveScoreRank plus the count. Full-combo and
                // just-perfect missions show only the count, and every other type shows Condition
                // and count.
                if ( mission.MissionType == EventMarathonMissionType.ScoreRank )
                {
                    missionText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_1", LiveDM.GetRankString( ( LiveScoreRank )mission.Condition.Value ), mission.Count );
                }
                else if ( mission.MissionType == EventMarathonMissionType.FullCombo )
                {
                    missionText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_2", mission.Count );
                }
                else if ( mission.MissionType == EventMarathonMissionType.JustPerfect )
                {
                    missionText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_3", mission.Count );
                }
                else
                {
                    missionText = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_4", mission.Condition.Value, mission.Count );
                }

                // rewardItem is resolved before the branch because the non-point path uses its
                // thumbnail, and its Name is the fallback when it is not a RewardItem.
                var rewardItem = ItemDM.ToIItem( mission.Item );

                string name = string.Empty;

                // Event marathon point rewards show the point amount with a fixed point thumbnail;
                // every other item type takes the name-building path below.
                if ( mission.Item.ItemType == ItemType.EventMarathonPoint )
                {
                    this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_7", missionText, mission.Item.Amount );
                    this.RewardThumbnailAssetPath = Constant.EventMarathonPointThumbnailAssetPath;
                }
                else
                {
                    var missionRewardItem = rewardItem as RewardItem;
                    int? missionRewardItemAmount = null;
                    string unit = string.Empty;

                    // Cards get a full name with rarity, plus amount and unit as separate
                    // arguments; a missing ItemId falls back to 0 through ??. Non-card RewardItems
                    // fold the inline tag and amount into name through the MissionInfo_8 format.
                    // Any other item uses its Name in place of the tag.
                    if ( mission.Item.ItemType == ItemType.Card )
                    {
                        var cardMaster = CardMaster.Get( mission.Item.ItemId ?? 0 );
                        var idolMaster = IdolMaster.Get( cardMaster.IdolId );
                        var cardRaritySetting = CardRaritySettingMaster.Get( cardMaster.Rarity );

                        name = ItemDM.GetCardItemNameWithRarity( cardRaritySetting.RarityText, idolMaster.Name, cardMaster.Name );
                        missionRewardItemAmount = mission.Item.Amount;
                        unit = ItemDM.GetItemUnit( mission.Item.ItemType );
                    }
                    else if ( missionRewardItem != null )
                    {
                        name = string.Format( LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_8" ), missionRewardItem.InlineImageTag, missionRewardItem.Amount );
                    }
                    else
                    {
                        name = string.Format( LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_8" ), rewardItem.Name, rewardItem.Amount );
                    }

                    // Only for cards does the template receive a non-null amount and a non-empty
                    // unit; for other items the amount is already part of name.
                    this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_5", missionText, name, missionRewardItemAmount, unit );
                    this.RewardThumbnailAssetPath = rewardItem.ThumbnailAssetPath;
                }

                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110300";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110301";
            }
        }

        /// <summary>
        /// Notice for clearing an event marathon, showing the event point bonus for the user's
        /// marathon and difficulty.
        /// </summary>
        public class EventMarathonClearInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            /// <summary>
            /// 報酬アイコンのアセットパス
            /// </summary>
            public string RewardThumbnailAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public EventMarathonClearInfo( int eventMarathonId )
            {
                var eventMarathon = SelmeVelDM.UserDM.UserEventMarathonById[ eventMarathonId ];
                // The clear bonus is matched on both the marathon id and the difficulty in the
                // user's record, so the point amount can differ per difficulty; First throws when
                // nothing matches.
                var eventMarathonMaster = State.Inst.LiveEventMarathon.ClearBonusList.First( m => m.EventMarathonId == eventMarathon.EventMarathonId && m.Difficulty == eventMarathon.Difficulty );
                // The localized template is fetched without arguments and then filled by
                // string.Format with the inline event point text and the point amount.
                this.Message = string.Format( LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_MissionInfo_6" ), LocaleDM.GetText( "item", "inline_event_point" ), eventMarathonMaster.Point );
                this.RewardThumbnailAssetPath = Constant.EventMarathonPointThumbnailAssetPath;
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110300";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110301";
            }
        }

        /// <summary>
        /// Notice listing every item rewarded at one event point threshold, keyed by that point
        /// count.
        /// </summary>
        public class EventMarathonPointRewardItemInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string Message
            {
                get;
                private set;
            }

            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public EventMarathonPointRewardItemInfo( int point )
            {
                var rewardItemList = new List<string>();
                // Only items whose PointCount equals the value exactly are listed. With no match
                // the list is empty and ContentIconAssetPath stays null.
                foreach ( var eventMarathonItem in State.Inst.LiveEventMarathon.PointRewardItemList.Where( m => m.PointCount == point ) )
                {
                    if ( eventMarathonItem.Item.ItemType == ItemType.Card )
                    {
                        // ItemId.Value throws InvalidOperationException when a card reward has no
                        // ItemId.
                        var cardMaster = CardMaster.Get( eventMarathonItem.Item.ItemId.Value );
                        var idolMaster = IdolMaster.Get( cardMaster.IdolId );
                        var cardRaritySetting = CardRaritySettingMaster.Get( cardMaster.Rarity );

                        var cardItemName = ItemDM.GetCardItemNameWithRarity( cardRaritySetting.RarityText, idolMaster.Name, cardMaster.Name );
                        var unit = ItemDM.GetItemUnit( eventMarathonItem.Item.ItemType );
                        // Card rewards are named with rarity, idol and card name and passed with
                        // an empty first argument, while other items use the overload that takes
                        // the item itself.
                        rewardItemList.Add( ItemDM.GetItemNameWithUnit( string.Empty, cardItemName, eventMarathonItem.Item.Amount, unit ) );
                    }
                    else
                    {
                        rewardItemList.Add( ItemDM.GetItemNameWithUnit( eventMarathonItem.Item ) );
                    }

                    var rewardItem = ItemDM.ToIItem( eventMarathonItem.Item );
                    // The icon comes from the first listed item only; the null check keeps later
                    // items from overwriting it.
                    if ( ContentIconAssetPath == null ) ContentIconAssetPath = rewardItem.ThumbnailAssetPath;
                }

                // Several items at the same threshold are joined with ", " in list order and
                // placed into the template after the point value.
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_PointRewardItem_1", point, string.Join( ", ", rewardItemList.ToArray() ) );
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
            }
        }

        /// <summary>
        /// Notice for an event story episode unlocked by reaching an event point threshold.
        /// </summary>
        public class EventMarathonPointRewardStoryInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string ContentIconAssetPath
            {
                get;
                private set;
            }

            public int ChapterId
            {
                get;
                private set;
            }

            public int EpisodeNo
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public SoundCueInfo CueInfo
            {
                get;
                private set;
            }

            public EventMarathonPointRewardStoryInfo( int point )
            {
                // The story is the first point reward story whose PointCount equals the value;
                // First throws when none matches.
                var eventMarathonStory = State.Inst.LiveEventMarathon.PointRewardStoryList.First( m => m.PointCount == point );

                // ChapterId is the event id of the live event matching the current marathon, so it
                // identifies the event rather than a main story chapter. EpisodeNo comes from the
                // point reward story.
                var eventMarathon = State.Inst.LiveEventList.First( m => m.EventId == State.Inst.LiveEventMarathon.Id );
                var pointText = LocaleDM.GetText( "item", "inline_event_point" );

                this.ChapterId = eventMarathon.EventId;
                this.EpisodeNo = eventMarathonStory.EpisodeNo;

                // The message names the event point text, the threshold reached, the event title
                // and the episode number, in that order.
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_EventMarathon_PointRewardStory_1", pointText, point, eventMarathon.Title, eventMarathonStory.EpisodeNo );
                this.ContentIconAssetPath = "Textures/UI/ContentBoard/ui_lesson_045";
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05110400";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05110401";
                this.CueInfo = IdolVoiceDM.ChooseSoundCueInfo( VoiceScene.StoryUnlock, SelmeVelDM.UserDM.FavoriteIdol.IdolId );
            }
        }

        /// <summary>
        /// Notice for an unlocked background image, keyed by BackgroundImageMaster id.
        /// </summary>
        public class BackgroundImageUnlockInfo : IInfoTrigger, RewardEffectDM.IRewardEffect
        {
            public string BackgroundImageAssetPath
            {
                get;
                private set;
            }

            public string Message
            {
                get;
                private set;
            }

            public string MainEffectAssetPath
            {
                get;
                private set;
            }

            public string UIEffectAssetPath
            {
                get;
                private set;
            }

            public string AuraEffectAssetPath
            {
                get;
                private set;
            }

            public BackgroundImageUnlockInfo( int id )
            {
                // The image path comes from the master row, while the message and the three effect
                // paths are the same for every background.
                var backgroundImageMaster = Dbapi.BackgroundImageMaster.Get( id );
                this.BackgroundImageAssetPath = backgroundImageMaster.BackgroundAssetPath;
                this.Message = LocaleDM.GetText( "info_trigger", "ui_View_InfoTrigger_BackgroundImageUnlock" );
                this.MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                this.UIEffectAssetPath = "Effects/Notice/Prefabs/05111200";
                this.AuraEffectAssetPath = "Effects/Notice/Prefabs/05111201";
            }
        }
    }
}
