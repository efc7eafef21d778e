namespace SelmeVel.Structure
{
    /// <summary>
    /// SaveUserBirthリクエスト
    /// </summary>
    public class SaveUserBirthRequest : ISerializable
    {
        /// <summary>
        /// SaveUserBirthRequest　インスタンス初期化.
        /// </summary>
        /// <param name="year">year</param>
        /// <param name="month">month</param>
        public SaveUserBirthRequest(string year, string month)
        {
            // Year and month are strings, not ints, so no range or format check happens here. The
            // response returns Age, which may be null, along with billing info.
            Year = year;
            Month = month;
        }
        /// <summary>
        /// year
        /// </summary>
        public string Year { get; private set; }
        /// <summary>
        /// Month
        /// </summary>
        public string Month { get; private set; }
    }

    /// <summary>
    /// SaveUserBirthレスポンス
    /// </summary>
    public class SaveUserBirthResponse : IDeserializable
    {
        //SaveUserBirthResponse　インスタンス初期化.
        public SaveUserBirthResponse() { }

        /// <summary>
        /// 年齢
        /// </summary>
        public int? Age { get; set; }

        /// <summary>
        /// 課金情報
        /// </summary>
        public UserBilling UserBillingInfo { get; set; }
    }

    /// <summary>
    /// SaveUserBirthErrorレスポンス定義
    /// </summary>
    public class SaveUserBirthErrorResponse : IDeserializable
    {
        //SaveUserBirthErrorResponse　インスタンス初期化
        public SaveUserBirthErrorResponse() { }
    }
}
