/*
 * The user's profile and account state as one user model element: name and message, coin balances
 * split by source, birth date parts, level and exp, deck and idol choices, tutorial and beginner
 * mission flags, time markers and link counts.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserStatus : BaseUserModelElement
    {
        public UserStatus()
        {
        }

        public string Name { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Coins are held as three separate ints, free, Apple and Google, in the same split as
        /// UserGachaPoint.
        /// </summary>
        public int FreeSnsCoin { get; set; }
        public int AppleSnsCoin { get; set; }
        public int GoogleSnsCoin { get; set; }
        /// <summary>
        /// Month and day are separate nullables, so either one can be unset.
        /// </summary>
        public int? BirthMonth { get; set; }
        public int? BirthDay { get; set; }
        public int Level { get; set; }
        public int Exp { get; set; }
        public int CardCase { get; set; }
        public long LivePointFullAt { get; set; }
        public int LivePointBroken { get; set; }
        public int MainDeckId { get; set; }
        /// <summary>
        /// Nullable, so the user may have no favourite idol, while MainDeckId is always an int.
        /// </summary>
        public int? FavoriteIdolId { get; set; }
        public long LastloginDaysCountAt { get; set; }
        public TutorialStep TutorialStep { get; set; }
        public long TutorialEndAt { get; set; }
        public long LastLoveSentAt { get; set; }
        public int SentLoveCount { get; set; }
        public int StoryMainPoint { get; set; }
        public int StoryEventPoint { get; set; }
        public int LoginDays { get; set; }
        public string DeviceToken { get; set; }
        public int TermsOfUseVersion { get; set; }
        public long LastGachaFetchedAt { get; set; }
        public bool TutorialMainPlayGacha { get; set; }
        public bool TutorialMainPlayCardLevelUp { get; set; }
        public bool CanReadGuideSceneFirstEScore { get; set; }
        public bool BeginnerMissionIdolTouchZoomIsClear { get; set; }
        public bool BeginnerMissionIsClear { get; set; }
        public int GameCenterLinkCount { get; set; }
        public int GooglePlayLinkCount { get; set; }
        public int TwitterLinkCount { get; set; }
        public int RennotoIdLinkCount { get; set; }
    }
}
