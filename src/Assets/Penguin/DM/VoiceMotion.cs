/*
 * Describes a voice clip: its start time, path, lip size ratio, optional lip sync override and the
 * timed motion patterns played with it. The master-backed constructor loads the override and every
 * pattern, and each pattern then loads its own motions, so building one instance reads several
 * master tables. The approach check walks those loaded patterns.
 */
using System.Linq;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class VoiceMotion
    {
        public VoiceMotion(string id, float time, string path, int lipSizeRatio, LipSyncParam overrideParam, VoiceMotionPattern[] voiceMotionPatterns)
        {
            Id = id;
            // time is a float, so this division does not truncate: 1500 becomes 1.5 seconds.
            Time = time / 1000;
            Path = path;
            // Percent to fraction: 80 becomes 0.8.
            LipSizeRatio = lipSizeRatio / 100f;
            OverrideParam = overrideParam;
            VoiceMotionPatterns = voiceMotionPatterns;
        }

        VoiceMotion(string id)
        {
            var m = VoiceMotionMaster.Get(id);

            Id = m.Id;
            // A missing TimeMs or LipSizeRatio becomes 0 rather than failing.
            Time = m.TimeMs == null ? 0 : (float)m.TimeMs.Value / 1000;
            Path = m.Path;
            LipSizeRatio = m.LipSizeRatio == null ? 0 : m.LipSizeRatio.Value / 100f;
            OverrideParam = null;
            // The override is looked up only for a non-empty Path; otherwise OverrideParam stays
            // null.
            if(!string.IsNullOrEmpty(Path))
            {
                var lipSyncParamOverride = IdolLipSyncParamOverrideMaster.Get(Path);
                if(lipSyncParamOverride != null)
                {
                    // Override values are scaled by 10000, so 2500 becomes 0.25.
                    OverrideParam = new LipSyncParam(lipSyncParamOverride.SlienceThreshold / 10000f, lipSyncParamOverride.SamplingThreshold / 10000f, lipSyncParamOverride.FullOpenAmplitudeLine / 10000f);
                }
            }
            // There is no ORDER BY here, so pattern order follows whatever the query returns.
            VoiceMotionPatterns = VoiceMotionPatternMaster.Select("WHERE voice_motion_id = ?", m.Id).Select(i => new VoiceMotionPattern(i)).ToArray();
        }

        public string Id { get; private set; }
        public float Time { get; private set; }
        public string Path { get; private set; }
        public float LipSizeRatio { get; private set; }
        public LipSyncParam OverrideParam { get; private set; }
        public VoiceMotionPattern[] VoiceMotionPatterns { get; private set; }

        /// <summary>
        /// 近接コールかどうか.
        /// </summary>
        public bool IsApproachVoiceMotion
        {
            get
            {
                foreach (var pattern in VoiceMotionPatterns)
                {
                    // Returns false when there are no patterns.
                    if (pattern.MotionPattern.IsApproachMotionPattern)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// SelmeVel用のインスタンス生成
        /// </summary>
        public static VoiceMotion SelmeVelCreate(string id)
        {
            // Same as CreateMock: both call the private master-backed constructor and give
            // identical results.
            return new VoiceMotion(id);
        }

        /// <summary>
        /// モック用のインスタンス生成
        /// </summary>
        public static VoiceMotion CreateMock(string id)
        {
            return new VoiceMotion(id);
        }
    }
}
