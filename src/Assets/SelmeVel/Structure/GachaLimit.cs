using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// With Count 10 and RemainingCount 3, seven of the ten are already used.
    /// </summary>
    public class GachaLimit : IDeserializable
    {
        public GachaLimit() { }
        /// <summary>
        /// 制限情報区分
        /// </summary>
        public GachaLimitType LimitType { get; set; }
        /// <summary>
        /// 制限数
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 残り数
        /// </summary>
        public int RemainingCount { get; set; }
    }
}
