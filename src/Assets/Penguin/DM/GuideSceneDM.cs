/*
 * Keeps a list in local storage of guide scenes (tutorial image dialogs) the user has not read
 * yet, and turns guide master rows into dialog infos for a scene. The list is stored as enum
 * integers separated by colons. GetValues creates the list through SetDefault on first use.
 * SetDefault starts from every GuideScene value and drops the ones the user's progress has already
 * passed. GetDialogInfo keeps master rows whose guide is unread and passes IsDisplay, then
 * SetAlreadyRead removes each returned guide, so GetDialogInfo returns a guide only once.
 * GetSubSceneParam and GetGuideScene only read and never change the stored status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;


namespace Penguin.DM {
    public static class GuideSceneDM {
        /// <summary>
        /// Returns null for a user who is not logged in, so stored read status is never touched
        /// then. Otherwise both the result and the marking of guides as read come from
        /// GetDialogInfo.
        /// </summary>
        public static IList<TutorialImageDialogInfo> GetSceneTutorialContents(string subSceneName, GuideScene sceneTutorial = GuideScene.None) {
            if( !Auth.IsLoggedIn ) { return null; }
            return GetDialogInfo(subSceneName, sceneTutorial);
        }
    
        /// <summary>
        /// GetValues and SaveOverwrrite must use the same separator: a list holding values 3, 7 and
        /// 12 is stored as "3:7:12".
        /// </summary>
        private static readonly char ListDelimiter = ':';

        public static IList<TutorialImageDialogInfo> GetDialogInfo( string subSceneName, GuideScene guide ) {
            // On the user's birthday, after the main-play tutorial is clear, all guides are held
            // back while the birthday voice-motion flag is still unset. In that case null is
            // returned and nothing is marked read.
            if (UserDM.IsUserBirthday()) {
                if (PeLocalStorage.IsReadUserBirthdayVoiceMotion == null && UserDM.IsTutorialMainPlayClear) {
                    return null;
                }
            }

            // This may create the stored list through SetDefault. An empty list means every guide
            // has been read, so null is returned.
            var values = GetValues();
            if( values.Count() == 0) {
                return null;
            }
            // 特定要素を読み込んでる場合
            if (guide != GuideScene.None) {
                // A requested guide is shown only while it is unread and IsDisplay passes with
                // itself as the target. Passing itself turns on the cases that need an explicit
                // request.
                if( values.Any( v => v == guide ) && IsDisplay(guide,guide)) {
                    var rows = GuideSceneMaster.Select( "WHERE guide = ? order by display_priority", guide );
                    // If no rows are left for the sub-scene, an empty list is returned and the
                    // guide stays unread, because readGuides stays empty.
                    if( !string.IsNullOrEmpty( subSceneName ) ) {
                        rows = rows.Where( row => row.SubScene == subSceneName );
                    }
                    // Every row here has the same guide, so readGuides ends up with at most one
                    // entry.
                    var readGuides = new List<GuideScene>();
                    var result = new List<TutorialImageDialogInfo>();
                    foreach( var row in rows ) {
                        if( !readGuides.Contains( row.Guide ) ) {
                            readGuides.Add( row.Guide );
                        }
                        result.Add( new TutorialImageDialogInfo( row ) );
                    }
                    SetAlreadyRead( readGuides );
                    return result;
                }
                // The guide is already read or can't be shown now: null is returned and storage is
                // left as it is.
                return null;
            }
            // 特定要素以外を読み込むの場合
            var values1 = GuideSceneMaster.Select( "WHERE sub_scene = ?", subSceneName );
            if( values1 == null ) { return null; }
                                                    // 対象のサブシーンのみ
            var infos = values1.Where( row => { 
                                                    // 見るべきものかどうか
                                                    if ( values.Any( v => v == row.Guide ) ) { return IsDisplay( row.Guide, guide ); }
                                                        // On this path guide is None, so the IsDisplay cases
                                                        // that need targetGuide == guide return false. Those
                                                        // guides only show when asked for by name.
                                                        return false; } 
                                            // 遷移先のないものを先に、あるものは後
                                            ).OrderBy( row => (row.ToSubSceneName == null)?1:2 ) 
                                            // GuideSceneは小さい物が_先
                                            .ThenBy( row => row.Guide )
                                            // 表示順
                                            .ThenBy( row => row.DisplayPriority );
            // infos is lazy, so the filter and the sort run in this foreach. Example: rows (guide
            // 5, no target), (guide 2, target), (guide 3, no target, priority 2) and (guide 3, no
            // target, priority 1) come out in the order 3/p1, 3/p2, 5, 2.
            var alreadyReads = new List<GuideScene>();
            var contents = new List<TutorialImageDialogInfo>();
            // Every row becomes a dialog and each guide goes into alreadyReads once. All of them
            // are then marked read in one write after the loop.
            foreach ( var row in infos ) {
                if ( !alreadyReads.Contains( row.Guide ) ) {
                    alreadyReads.Add( row.Guide );
                }
                contents.Add( new TutorialImageDialogInfo( row ) );
            }
            // 読み込んだガイドを既読にする
            SetAlreadyRead( alreadyReads );
            return contents;
        }

        /// <summary>
        /// Only HomeFriendship has a parameter: the idol to feature. Any other guide gets null.
        /// </summary>
        public static object GetSubSceneParam(GuideScene sceneTutorial) {
            if (sceneTutorial == GuideScene.HomeFriendship) {

                // The favorite idol sorts first, and OrderBy is stable, so the others keep
                // dictionary order. First throws if no entry has friendship level 1 or more;
                // IsDisplay shows HomeFriendship only when such an entry exists.
                var userIdolId = UserDM.UserIdolFriendshipById
                    // お気に入りのアイドルを先に出す
                    .OrderBy(row => 
                        ( UserDM.FavoriteIdolId == row.Key / Constant.IdolFriendshipIdCoefficient ) ? 0 : 1
                    )
                    .First( row => 
                        row.Value.FriendshipLevel >= 1 
                    )
                    .Key;

                // Integer division by the coefficient turns the friendship key into an idol id,
                // the same mapping the favorite check uses.
                var idolId = userIdolId / Constant.IdolFriendshipIdCoefficient;
                return new Idol(idolId);
            }
            return null;
        }

        /// <summary>
        /// Ignores read status and IsDisplay and marks nothing read, so repeated calls return the
        /// same rows sorted by display_priority.
        /// </summary>
        public static IList<TutorialImageDialogInfo> GetGuideScene(GuideScene guide) {
            return GuideSceneMaster.Select("WHERE guide = ? ORDER BY display_priority", guide)
                .Select(row => new TutorialImageDialogInfo(row)).ToList();
        }

        /// <summary>表示するかどうか</summary>
        private static bool IsDisplay(GuideScene guide, GuideScene targetGuide ) {
            // guide is the row being tested and targetGuide is the guide the caller asked for
            // (None when a whole sub-scene is read). Main-play guides show only while tutorial
            // progress is at their group's step.
            switch (guide) {
                case GuideScene.MainPlayHomeTutorialStart:
                case GuideScene.MainPlayStoryMainPoint:
                    return TutorialMainPlayDM.GetCurrentGuideProgress() == TutorialMainPlay.MainStory;
                case GuideScene.MainPlayLiveMusicSelect:
                case GuideScene.MainPlayLiveSupporterSelect:
                case GuideScene.MainPlayLiveDeckSelect:
                    return TutorialMainPlayDM.GetCurrentGuideProgress() == TutorialMainPlay.Live;
                case GuideScene.MainPlayLiveResultUserReward:
                case GuideScene.MainPlayLiveResultCardExperience:
                case GuideScene.MainPlayGachaTop:
                    return TutorialMainPlayDM.GetCurrentGuideProgress() == TutorialMainPlay.Gacha;
                case GuideScene.MainPlayGachaResult:
                case GuideScene.MainPlayCardLevelUp:
                    return TutorialMainPlayDM.GetCurrentGuideProgress() == TutorialMainPlay.Lesson;
                case GuideScene.MainPlayLiveResultLoveLevelUp:
                case GuideScene.MainPlayCardLevelUpResult:
                    // These show only when requested by name and while the main-play tutorial is
                    // not clear.
                    return !UserDM.IsTutorialMainPlayClear && targetGuide == guide;
                case GuideScene.MainPlaySummary :
                    return !UserDM.IsTutorialMainPlayClear && UserDM.TutorialMainPlayCardLevelUp ;
                case GuideScene.BeginnerMissionLiveUnlock: {
                    // GetValues re-reads storage, so a HomeFirstVisit marked read earlier counts.
                    // This case and the beginner-mission cases below need the focused beginner
                    // mission to be of their own type at stage 1; a null row hides them.
                    if (GetValues().Contains(GuideScene.HomeFirstVisit)) { return false; } // ホーム初回ガイドが未読の間は出さない
                    var missionMasterRow = MissionDM.GetFocusBeginnerMissionMaster();
                    return ( missionMasterRow != null && missionMasterRow.Mission == Dbapi.Mission.LiveUnlock && missionMasterRow.Stage == 1 );
                }
                case GuideScene.BeginnerMissionStoryUnlock2: {
                    var missionMasterRow = MissionDM.GetFocusBeginnerMissionMaster();
                    return ( missionMasterRow != null && missionMasterRow.Mission == Dbapi.Mission.StoryUnlock && missionMasterRow.Stage == 1 );
                }
                case GuideScene.BeginnerMissionSideStoryUnlock: {
                    var missionMasterRow = MissionDM.GetFocusBeginnerMissionMaster();
                    return ( missionMasterRow != null && missionMasterRow.Mission == Dbapi.Mission.SideStoryUnlock && missionMasterRow.Stage == 1 );
                }
                case GuideScene.BeginnerMissionLoveLevel3: {
                    var missionMasterRow = MissionDM.GetFocusBeginnerMissionMaster();
                    return ( missionMasterRow != null && missionMasterRow.Mission == Dbapi.Mission.LoveLevel && missionMasterRow.Stage == 1 );
                }
                case GuideScene.BeginnerMissionEasyLiveCClear: {
                    var missionMasterRow = MissionDM.GetFocusBeginnerMissionMaster();
                    return ( missionMasterRow != null && missionMasterRow.Mission == Dbapi.Mission.EasyLiveCClear && missionMasterRow.Stage == 1 );
                }
                case GuideScene.BeginnerMissionIdolTouchZoom: {
                    var missionMasterRow = MissionDM.GetFocusBeginnerMissionMaster();
                    return ( missionMasterRow != null && missionMasterRow.Mission == Dbapi.Mission.IdolTouchZoom && missionMasterRow.Stage == 1);
                }
                case GuideScene.BeginnerMissionAllClear:
                    return State.Inst.UserModel.UserStatus.BeginnerMissionIsClear;
                    
                case GuideScene.HomeCardDuplicated :
                    // These show once the progress appears that, if already present at seeding,
                    // kept the guide out of the list: a card acquired twice, love level 2, or
                    // friendship level 1 (SetDefault checks friendship level 2).
                    return UserDM.UserCardUniqueByCardId.Values.Any( cu => cu.AcquiredCount >= 2 );
                case GuideScene.HomeLoveLevel :
                    return UserDM.UserIdolByIdolId.Any( row => row.Value.LoveLevel >= 2 );
                case GuideScene.HomeFriendship :
                    return UserDM.UserIdolFriendshipById.Any( row => row.Value.FriendshipLevel >= 1 );

                case GuideScene.CardGradeupFirstVisit:
                case GuideScene.MedalExchangeFirstVisit:
                case GuideScene.ContentUnlockFirstVisit:
                case GuideScene.IdolTopFistVisit:
                case GuideScene.EventTopFistVisit:
                case GuideScene.IdolSelectCardFirstVisit:
                case GuideScene.FrendshopFirstVisit:
                case GuideScene.HomeFirstVisit:
                    // メインプレイのチュートリアルをクリアしていたら表示
                    return UserDM.IsTutorialMainPlayClear;
                    
                // ライブ選択画面初回アクセス
                case GuideScene.LiveMusicSelectFirstEScore:
                    // SetDefault adds this guide only while the flag is false, but it is shown
                    // only once the flag is true.
                    return UserDM.IsTutorialMainPlayClear && State.Inst.UserModel.UserStatus.CanReadGuideSceneFirstEScore;
                    
                case GuideScene.LiveMusicSelectCampaignFirstVisit :
                case GuideScene.LiveDeckSelectAutoPlay :
                case GuideScene.LiveDeckSelectConsumeLivePoint :
                case GuideScene.ContentUnlockNotEnoughResource :
                case GuideScene.CoreLive :
                    // These show only on explicit request; the sub-scene path passes None and
                    // never matches.
                    return targetGuide == guide;

                default:
                    // A value without a case throws. SetDefault's default branch adds any unlisted
                    // enum value to the list, so a new GuideScene value that reaches this switch
                    // needs a case here.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Re-reads storage rather than using a caller's list, removes every copy of each guide,
        /// and writes the whole list back. An empty readGuides writes back the same content.
        /// </summary>
        private static void SetAlreadyRead( List<GuideScene> readGuides ) {
            var values = GetValues();
            foreach ( var guide in readGuides ) {
                values.RemoveAll( v => v == guide );
            }
            SaveOverwrrite(values);
        }

        private static void SetDefault() {
            // 初期状態は全部Onにして　条件によってOffにする
            var values = new List<GuideScene>();

            // Enum.GetValues returns every member in value order. A continue skips the Add at the
            // bottom, so the user's current progress leaves that guide out.
            foreach (GuideScene val in Enum.GetValues(typeof(GuideScene)))
            {
                switch (val)
                {
                    case GuideScene.CoreLive:
                        // チュートリアル-ライブパート終了で出さないやつ
                        if (State.Inst.UserModel.UserStatus.TutorialStep == TutorialStep.Finished) continue;
                        break;
                    case GuideScene.MainPlayLiveMusicSelect:
                    case GuideScene.MainPlayLiveSupporterSelect:
                    case GuideScene.MainPlayLiveDeckSelect:
                    case GuideScene.MainPlayLiveResultUserReward:
                    case GuideScene.MainPlayGachaTop:
                    case GuideScene.MainPlayGachaResult:
                    case GuideScene.MainPlayCardLevelUp:
                    case GuideScene.MainPlayCardLevelUpResult:
                    case GuideScene.MainPlayHomeTutorialStart:
                    case GuideScene.MainPlayStoryMainPoint:
                    case GuideScene.MainPlaySummary:
                        // チュートリアル-メインプレイ終了で出さないやつ
                        if (UserDM.IsTutorialMainPlayClear) continue;
                        break;
                    case GuideScene.BeginnerMissionStoryUnlock2:
                    case GuideScene.BeginnerMissionSideStoryUnlock:
                    case GuideScene.BeginnerMissionLoveLevel3:
                    case GuideScene.BeginnerMissionEasyLiveCClear:
                    case GuideScene.BeginnerMissionAllClear:
                    case GuideScene.BeginnerMissionLiveUnlock:
                    case GuideScene.BeginnerMissionIdolTouchZoom:
                        // ビギナーズミッションを全クリアしていたら
                        if (State.Inst.UserModel.UserStatus.BeginnerMissionIsClear) continue;
                        break;
                    case GuideScene.HomeFirstVisit:
                        // 既にミッションがあるか、引き継ぎ済みなら
                        if (UserDM.UserMissionByMission.Any() || UserDM.UserInheritingCount >= 1) continue;
                        break;
                    case GuideScene.HomeCardDuplicated :
                        // カードが重複していたら出さない
                        if (UserDM.UserCardUniqueByCardId.Values.Any( cu => cu.AcquiredCount >= 2 ) ) continue;
                        break;
                    case GuideScene.HomeLoveLevel :
                        // 親愛度が_2以上あったら
                        if (UserDM.UserIdolByIdolId.Any( row => row.Value.LoveLevel >= 2 ) ) continue;
                        break;
                    case GuideScene.HomeFriendship :
                        // 絆レベルが_2以上あったら
                        if (UserDM.UserIdolFriendshipById.Any( row => row.Value.FriendshipLevel >= 2 ) ) continue;
                        break;
                    case GuideScene.LiveMusicSelectCampaignFirstVisit:
                        // Sums clear counts over all campaign difficulties, so one clear anywhere
                        // is enough to skip the guide.
                        var s = SelmeVel.State.Inst.UserModel.UserLiveDifficultyCampaignById.Sum( row => row.Value.ClearCount );
                            // 既にクリアしていたら
                        if( s >= 1 ) continue;
                        break;
                    // ライブ選択画面初回アクセス
                    case GuideScene.LiveMusicSelectFirstEScore:
                        if( State.Inst.UserModel.UserStatus.CanReadGuideSceneFirstEScore ) continue;
                        break;
                    case GuideScene.CardGradeupFirstVisit :
                        // This case and the three below skip the guide when any owned card already
                        // shows the matching activity: a grade-up, a medal exchange, a
                        // content-flow stage above zero, or a recorded suit removal.
                        if ( UserDM.UserCardUniqueByCardId.Values.Any( cu => cu.GradeupCount > 0 ) )
                            continue;
                        break;
                    case GuideScene.MedalExchangeFirstVisit :
                        if (UserDM.UserCardUniqueByCardId.Values.Any( cu => cu.ExchangeToMedalCount > 0 ))
                            continue;
                        break;
                    case GuideScene.ContentUnlockFirstVisit :
                        if (UserDM.UserCardUniqueByCardId.Values.Any( cu => cu.ContentFlowStage > 0 ))
                            continue;
                        break;
                    case GuideScene.IdolSelectCardFirstVisit :
                        if (UserDM.UserCardUniqueByCardId.Values.Any( cu => cu.LastTookOffSuitAt != null ))
                            continue;
                        break;
                    default: break;
                }
                values.Add(val);
            }
    
            // Even an empty list is saved as "" rather than null, so GetValues won't run
            // SetDefault again.
            SaveOverwrrite( values );
        }

        private static List<GuideScene> GetValues() {
            var guideStr = PeLocalStorage.GuideSceneReadStatus;
            // Null means the list was never created. SetDefault writes it and then it is read
            // again.
            if( guideStr == null ) { 
                SetDefault();
                guideStr = PeLocalStorage.GuideSceneReadStatus;
            }

            var result = new List<GuideScene>();
            // An empty string gives an empty list, meaning every guide is read.
            if( ! string.IsNullOrEmpty( guideStr ) && ! string.IsNullOrEmpty( guideStr ) ) {
                var vals = guideStr.Split( ListDelimiter );
                foreach( var val in vals ) {
                    // int.Parse throws FormatException on a piece that is not a number.
                    // Enum.ToObject accepts any integer, even one with no named member. Example:
                    // "3:7" gives values 3 and 7.
                    result.Add( (GuideScene)Enum.ToObject(typeof(GuideScene), int.Parse(val)) );
                }
            }
            return result;
        }

        private static void SaveOverwrrite( List<GuideScene> values ) {
            // Joins the integer values with the separator. An empty list becomes "", which
            // GetValues reads as all read.
            PeLocalStorage.GuideSceneReadStatus = string.Join( ListDelimiter.ToString(), values.Select( r => ((int)r).ToString() ).ToArray() );
        }
    }
}
