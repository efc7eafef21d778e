/*
 * Forwards embedded-text lookups to the shared text store.
 */
namespace Penguin.DM
{
	public static class FaqDM
	{
		#region 埋め込みテキストの取得
		public static string GetEmbeddedText(string key)
		{
			return SelmeVelDM.EmbeddedTextDM.GetEmbeddedText(key);
		}
		#endregion
	}

}
