/*
 * Builds the card detail dialog's view model and sends lock and image-step changes to the server.
 * The dialog info is created either from one owned copy (userCardId) or from a card master id
 * alone. The second path falls back to level 1, grade 1, step-1 images and default stats, while
 * still reading the user's unique-card record. Both server calls apply the returned UserModel
 * through UserModelDiffDM before invoking the caller's callback. The remaining helpers return a
 * theme, localized texts or an effect path.
 */
using System;
using System.Collections.Generic;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class CardDetailDialogDM
    {
        public class CardDetailDialogInfo
        {
            /// <summary>
            /// The copy's CardMasterId selects the unique-card record, so both lookups must
            /// succeed.
            /// </summary>
            public static CardDetailDialogInfo CreateByUserCardId(int userCardId)
            {
                var instance = new CardDetailDialogInfo();

                var userCard = UserDM.UserCardById[userCardId];
                var userCardUnique = UserDM.UserCardUniqueByCardId[userCard.CardMasterId];
                instance.Init(userCard, userCardUnique);

                return instance;
            }

            /// <summary>
            /// No specific copy: Init receives a null userCard and uses defaults. The card must
            /// still be in UserCardUniqueByCardId.
            /// </summary>
            public static CardDetailDialogInfo CreateByCardMasterId(int cardMasterId)
            {
                var instance = new CardDetailDialogInfo();
                var userCardUnique = UserDM.UserCardUniqueByCardId[cardMasterId];
                instance.Init(null, userCardUnique);

                return instance;
            }

            private void Init(UserCard userCard, UserCardUnique userCardUnique)
            {
                int cardMasterId = userCardUnique.CardMasterId;

                // Defaults used when there is no userCard. In that case play count, lock and
                // content unlockability stay zero or false even if the unique record has data.
                int level = 1;
                int exp = 0;
                int grade = 1;
                int skillLevel = 1;
                var unlockedCardImageStep = CardImageStep.Step1;
                var currentCardImageStep = CardImageStep.Step1;
                int liveCount = 0;
                bool isLock = false;
                bool isAllman = false;
                var status = CardStatusDM.GetCardDefaultStatus(cardMasterId);
                if (userCard != null)
                {
                    level = userCard.Level;
                    exp = userCard.Exp;
                    grade = userCard.Grade;
                    skillLevel = userCard.SkillLevel;
                    unlockedCardImageStep = userCardUnique.UnlockedCardImageStep;
                    currentCardImageStep = userCard.CurrentCardImageStep;
                    liveCount = userCardUnique.LiveParticipationCount;
                    isLock = userCard.IsLock;
                    isAllman = ContentDM.HasEnoughUnlockItems(cardMasterId);
                    status = CardStatusDM.GetUserCardStatus(userCard.Id);
                }

                var cardMaster = CardMaster.Get(cardMasterId);
                var cardLevel = CardLevelMaster.Get(cardMaster.Id, level);

                LiveAttribute = cardMaster.LiveAttribute;
                AbilityAttribute = new Dictionary<CardAbilityType, int>{
                    { CardAbilityType.Ability1, status.Ability1 },
                    { CardAbilityType.Ability2, status.Ability2 },
                    { CardAbilityType.Ability3, status.Ability3 }
                };
                CardAddAbilityMaster.Row addAbilityMaster = null;
                // Stage 0 means no added ability, so every bonus entry is 0. Any other stage reads
                // that stage's row for the card's AddAbilityId.
                if (userCardUnique.AddAbilityStage != 0)
                {
                    addAbilityMaster = CardAddAbilityMaster.Get(cardMaster.AddAbilityId, userCardUnique.AddAbilityStage);
                }
                AbilityContentParameter = new Dictionary<CardAbilityType, int>{
                    { CardAbilityType.Ability1, addAbilityMaster == null ? 0 : addAbilityMaster.Ability1 },
                    { CardAbilityType.Ability2, addAbilityMaster == null ? 0 : addAbilityMaster.Ability2 },
                    { CardAbilityType.Ability3, addAbilityMaster == null ? 0 : addAbilityMaster.Ability3 }
                };
                Level = level;
                CardGrade = grade;
                MaxLevel = CardRarityGradeSettingMaster.Get(cardMaster.Rarity, grade).MaxLevel;
                // Max is reached only on exact equality with the rarity and grade level cap. The
                // bar is then full and nothing more is needed.
                IsLevelMax = (MaxLevel == Level);
                if (IsLevelMax)
                {
                    ExpUpToNextLevel = 0;
                    ExpRatio = 1f;
                }
                else
                {
                    // The ratio is progress within the current level. For example, with a level
                    // threshold of 100, a next threshold of 250 and exp 160: diff is 60, needed is
                    // 150, ExpRatio is 0.4 and ExpUpToNextLevel is 90.
                    var cardNextLevel = CardLevelMaster.Get(cardMaster.Id, level + 1);
                    var diff = exp - cardLevel.Exp;
                    var needed = cardNextLevel.Exp - cardLevel.Exp;
                    ExpRatio = ((float)diff / (float)needed);
                    ExpUpToNextLevel = cardNextLevel.Exp - exp;
                }

                Level = level;
                // The CardGrade value that remains is zero-based, so raw grade 1 becomes 0. This
                // matches MaxCardGrade, which subtracts 1 from the rarity's MaxGrade.
                CardGrade = grade - 1;
                UnlockedCardImageStep = unlockedCardImageStep;
                CardImage = new CardImage(cardMasterId, currentCardImageStep);
                RarityName = CardRaritySettingMaster.Get(cardMaster.Rarity).RarityText;
                CardName = ItemDM.GetCardItemNameWithoutRarity(IdolMaster.Get(cardMaster.IdolId).Name, cardMaster.Name);
                PlayCount = liveCount;
                IsLockedCard = isLock;
                ContentUnlockable = isAllman;
                MaxCardGrade = CardRaritySettingMaster.Get(cardMaster.Rarity).MaxGrade - 1;

                SkillDetail = null;
                // SkillLevel and SkillMaxLevel are set only for cards with a follower skill.
                // Otherwise they keep their default of 0 and SkillDetail stays null.
                if (cardMaster.FollowerSkillId.HasValue)
                {
                    var skillMaster = CardFollowerSkillMaster.Get(cardMaster.FollowerSkillId.Value, skillLevel);
                    SkillLevel = skillLevel;
                    SkillMaxLevel = CardRaritySettingMaster.Get(cardMaster.Rarity).MaxSkillLevel;
                    SkillDetail = skillMaster.Description;
                }
                LeaderSkillDetail = (cardMaster.LeaderSkillId.HasValue ? CardLeaderSkillMaster.Get(cardMaster.LeaderSkillId.Value).Description : null);
            }

            public CardImageStep UnlockedCardImageStep { get; private set; }

            public CardImage CardImage { get; private set; }

            public bool ContentUnlockable { get; private set; }

            public bool IsLockedCard { get; private set; }

            public LiveAttribute LiveAttribute { get; private set; }

            public string RarityName { get; private set; }

            public string CardName { get; private set; }

            public int Level { get; private set; }

            public int MaxLevel { get; private set; }

            public int ExpUpToNextLevel { get; private set; }

            public float ExpRatio { get; private set; }

            public bool IsLevelMax { get; private set; }

            public Dictionary<CardAbilityType, int> AbilityAttribute { get; private set; }

            public Dictionary<CardAbilityType, int> AbilityContentParameter { get; private set; }

            public int CardGrade { get; private set; }

            public int MaxCardGrade { get; private set; }

            public int PlayCount { get; private set; }

            public int SkillLevel { get; private set; }

            public int SkillMaxLevel { get; private set; }

            public string SkillDetail { get; private set; }

            public string LeaderSkillDetail { get; private set; }
        }

        public static void SetCardLockStatus(int userCardId, bool locked, Action callback)
        {
            // The server's returned UserModel is merged into local user data before callback, so
            // callers see the new lock state.
            new CardSetLockStatus().Send(
                    new CardSetLockStatusRequest(userCardId, locked),
                    result =>
                    {
                        SelmeVelDM.UserModelDiffDM.UpdateUserModel(result.UserModel);
                        callback();
                    }
            );
        }

        public static void SetCardImageStep(int userCardId, CardImageStep step, Action<CardImage> onSuccess)
        {
            // Captured before sending, so the CardMasterId used for the returned image is read
            // before the model update.
            var userCard = UserDM.UserCardById[userCardId];
            new CardSetCardImageStep().Send(
                    new CardSetCardImageStepRequest(userCardId, step),
                    result =>
                    {
                        SelmeVelDM.UserModelDiffDM.UpdateUserModel(result.UserModel);

                        onSuccess(new CardImage(userCard.CardMasterId, step));
                    }
            );
        }

        /// <summary>
        /// Unlike the album version, this takes the idol id directly rather than a card master id.
        /// </summary>
        public static BackgroundTheme GetSystemBackgroundAssetTheme(int idolId)
        {
            return new BackgroundTheme(idolId, true);
        }

        public static string GetTitle()
        {
            return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_19");
        }

        public static string GetDetail()
        {
            return LocaleDM.GetText("card", "ui_View_Card_EntryPoint_20");
        }

        public static string GetCardChangeEffectPath()
        {
            return "Effects/Card/Prefabs/08210200";
        }
    }
}
