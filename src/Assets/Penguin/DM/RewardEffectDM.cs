/*
 * Describes the reward notice effect: a message and icon path from the caller, plus effect prefab
 * paths.
 */
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using UnityEngine;

namespace Penguin.DM {
    public class RewardEffectDM {
        public interface IRewardEffect {
            string Message { get; }
            string MainEffectAssetPath { get; }
            string UIEffectAssetPath { get; }
            string AuraEffectAssetPath { get; }
        }

        public class RewardEffectInfo : IRewardEffect {
            public string Message { get; private set; }
            public string RewardIconAssetPath { get; private set; }
            public string MainEffectAssetPath { get; private set; }
            public string UIEffectAssetPath { get; private set; }
            public string AuraEffectAssetPath { get; private set; }

            /// <summary>
            /// Only the message and icon vary per instance. All three effect prefab paths are the
            /// same fixed values for every RewardEffectInfo, and the icon path is not part of
            /// IRewardEffect.
            /// </summary>
            public RewardEffectInfo(string message, string rewardIconAssetPath) {
                Message = message;
                RewardIconAssetPath = rewardIconAssetPath;

                MainEffectAssetPath = "Effects/Notice/Prefabs/05120100";
                UIEffectAssetPath = "Effects/Notice/Prefabs/05110300";
                AuraEffectAssetPath = "Effects/Notice/Prefabs/05110301";
            }
        }
    }
}
