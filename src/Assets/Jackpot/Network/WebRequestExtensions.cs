using System.IO;
using System.IO.Compression;
using System.Net;

namespace Jackpot.Network
{
	/// <summary>
	/// HttpWebRequest / HttpWebResponse のストリーム取得. 自動展開を切っているので、応答の gzip / deflate はここで展開する.
	/// </summary>
	public static class WebRequestExtensions
	{
		public static Stream GetRequestStreamExtended(this WebRequest request)
		{
			return request.GetRequestStream();
		}

		public static Stream GetResponseStreamExtended(this HttpWebResponse response)
		{
			var stream = response.GetResponseStream();
			var encoding = (response.ContentEncoding ?? string.Empty).ToLowerInvariant();
			if (encoding.Contains("gzip"))
			{
				return new GZipStream(stream, CompressionMode.Decompress);
			}
			if (encoding.Contains("deflate"))
			{
				return new DeflateStream(stream, CompressionMode.Decompress);
			}
			return stream;
		}
	}
}
