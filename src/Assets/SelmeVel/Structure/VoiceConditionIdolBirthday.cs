namespace SelmeVel.Structure
{
    /// <summary>
    /// ボイスの再生条件用
    /// </summary>
    public class VoiceConditionIdolBirthday : IDeserializable
    {
        /// <summary>
        /// FromIdolId and ToIdolId are both ints; swapping them compiles but reverses the speaking
        /// and the celebrated idol.
        /// </summary>
        public VoiceConditionIdolBirthday() { }

        /// <summary>
        /// 再生対象アイドル
        /// </summary>
        public int FromIdolId { get; set; }
        /// <summary>
        /// お祝い相手のアイドル
        /// </summary>
        public int ToIdolId { get; set; }

        /// <summary>
        /// 再生ボイスID
        /// </summary>
        public string VoiceMotionId { get; set; }

        /// <summary>
        /// 再生優先度
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// ラブレベルのステージ
        /// </summary>
		public int? LoveLevelStage { get; set; }
    }
}
