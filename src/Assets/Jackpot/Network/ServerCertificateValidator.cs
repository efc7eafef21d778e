namespace Jackpot.Network
{
	/// <summary>
	/// SSL証明書のチェック. HTTPService は ServicePointManager の検証 (SSLエラーなしのみ許可) を使う.
	/// </summary>
	public class ServerCertificateValidator
	{
	}
}
