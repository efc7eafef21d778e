namespace SelmeVel.Structure
{
    /// <summary> ユーザー行動環境データ送付リクエスト </summary>
    public class CollectUserSetupRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="uid">端末ユニークID</param>
        public CollectUserSetupRequest(string uid)
        {
            // Only DeviceId is set here. OperatingSystem and DeviceModel stay null unless they are
            // assigned after construction.
            DeviceId = uid;
        }

        /// <summary> 端末ユニークID </summary>
        public string DeviceId { get; set; }

        /// <summary> OS名</summary>
        public string OperatingSystem { get; set; }

        /// <summary> 利用端末名</summary>
        public string DeviceModel { get; set; }
    }

    /// <summary> ユーザー行動環境データ送付レスポンス </summary>
    public class CollectUserSetupResponse : IDeserializable
    {
    }
}
