namespace Jackpot.Network
{
	/// <summary>
	/// HTTPメソッド
	/// </summary>
	public enum HTTPMethod
	{
		Get,
		Post,
	}
}
