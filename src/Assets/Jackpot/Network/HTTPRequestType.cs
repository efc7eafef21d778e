namespace Jackpot.Network
{
	/// <summary>
	/// リクエストの種類 (応答をどう受け取るか)
	/// </summary>
	public enum HTTPRequestType
	{
		Text,
		Binary,
		AssetBundle,
	}
}
