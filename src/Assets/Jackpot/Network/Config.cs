namespace Jackpot.Network
{
	/// <summary>
	/// HTTP通信の設定. HTTPRequest の既定値と HTTPService の接続数.
	/// </summary>
	public static class Config
	{
		/// <summary>WebClient (HttpWebRequest) で送るリクエストの種類. それ以外は WWW で送る</summary>
		public static HTTPRequestType[] HTTPRequestTypesUsingWebClient = { HTTPRequestType.Binary };

		/// <summary>タイムアウト(秒)</summary>
		public static float Timeout = 30.0f;

		public static float MaxTimeout = 300.0f;

		public static int RetryCount = 0;

		public static int MaxRetryCount = 5;

		public static int BundleVersion = 0;

		public static bool SyncRequest = false;

		public static bool StubRequest = false;

		public static int WwwConnectionPoolSize = 4;

		public static int WebClientConnectionPoolSize = 4;
	}
}
