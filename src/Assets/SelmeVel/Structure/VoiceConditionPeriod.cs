namespace SelmeVel.Structure
{
    /// <summary>
    /// ボイスの再生条件用
    /// </summary>
    public class VoiceConditionPeriod : IDeserializable
    {
        /// <summary>
        /// Same core fields as VoiceConditionIdolBirthday; EndAt is a long, and OnceDay defaults to
        /// false, so an unset entry never disappears.
        /// </summary>
        public VoiceConditionPeriod() { }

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

        /// <summary>
        /// 日に一度だけの再生フラグ
        /// true：一日一度きりの再生（一度再生したら消える,ローカルで管理)
        /// false：消えない
        /// </summary>
        public bool OnceDay { get; set; }

        /// <summary>
        /// 終了日時(Unixタイムスタンプ)
        /// </summary>
        public long EndAt { get; set; }
    }
}
