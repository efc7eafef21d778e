namespace Jackpot.Network
{
	/// <summary>
	/// HTTPステータスコード
	/// </summary>
	public enum HTTPStatus
	{
		OK = 200,
		Forbidden = 403,
		Gone = 410,
		ServiceUnavailable = 503,
	}
}
