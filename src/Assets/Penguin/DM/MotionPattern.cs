/*
 * Loads the ordered motions of a motion pattern id from master data and turns mouth motions into
 * MouthMotion so they carry the ignore-lip-sync flag. A second constructor wraps a list that was
 * already built.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class MotionPattern
    {
        public MotionPattern(string id)
        {
            var master = MotionPatternMaster.Get(id);
            // ORDER BY order_no keeps Motions in play order, and the Motion constructor converts
            // each row's times to seconds.
            Motions = MotionMaster.Select("WHERE motion_pattern_id = ? ORDER BY order_no", master.Id).Select(i => new Motion(i)).ToList();
            for (int i = 0; i < Motions.Count; i++)
            {
                var motion = Motions[i];
                switch (motion.Type)
                {
                    case MotionType.Mouth:
                        // The lookup is keyed by pattern id and the motion's order, so each mouth
                        // motion needs its own MouthMotionMaster row.
                        var mouthMotionMaster = MouthMotionMaster.Get(master.Id, motion.Order);
                        if(mouthMotionMaster != null)
                        {
                            Motions[i] = new MouthMotion(motion.Order, motion.Time, motion.FadeTime, motion.Path, motion.IsLoop, motion.IsFitPrevious, motion.Type, mouthMotionMaster.IgnoreLipSync);
                        }
                        else
                        {
                            // Without that row the plain Motion stays in the list. The pattern
                            // still loads, but that mouth motion has no IgnoreLipSync flag.
                            PeLogger.Error(string.Format("No mouth motion data found with MotionPatternId: {0} and Order: {1}.", master.Id, motion.Order));
                        }
                        break;
                }
            }
        }

        public MotionPattern(List<Motion> motions)
        {
            // Stores the given list itself, so later changes to that list show up in Motions.
            Motions = motions;
        }

        public List<Motion> Motions { get; private set; }

        /// <summary>
        /// 近接モーションパターンかどうか.
        /// </summary>
        public bool IsApproachMotionPattern
        {
            get
            {
                // False for an empty list.
                return Motions.Any(x => x.IsApproachMotion);
            }
        }
    }
}
