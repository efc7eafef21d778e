using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Jackpot.Network
{
	/// <summary>
	/// HTTPRequest を HttpWebRequest で別スレッドで送る WebClient. WebClientWorker が毎フレーム状態を見て結果を受け取る.
	/// </summary>
	public class WebClient : System.Net.WebClient
	{
		private volatile bool isExecuted;
		private volatile int error;
		private volatile bool isConsumed;
		private bool isStarted;
		private HTTPResponse response;

		/// <summary>開始してから結果を受け取るまで true</summary>
		public bool IsRunning
		{
			get { return isStarted && !isConsumed; }
		}

		/// <summary>応答を正常に受け取った</summary>
		public bool IsExecuted
		{
			get { return isExecuted; }
		}

		/// <summary>失敗時に 0 以外 (WebExceptionStatus、他の例外は -1)</summary>
		public int Error
		{
			get { return error; }
		}

		public void StartAsync(HTTPRequest request)
		{
			isStarted = true;
			var thread = new Thread(() => Run(request));
			thread.IsBackground = true;
			thread.Start();
		}

		public HTTPResponse GetResponse()
		{
			isConsumed = true;
			return response;
		}

		public HTTPResponse GetErrorResponse()
		{
			isConsumed = true;
			return response;
		}

		private void Run(HTTPRequest request)
		{
			var result = new HTTPResponse((HTTPStatus)0);
			try
			{
				var webRequest = (HttpWebRequest)GetWebRequest(request.Uri);
				webRequest.Method = request.Method == HTTPMethod.Post ? "POST" : "GET";
				webRequest.Timeout = (int)(request.Timeout * 1000);
				if (request.Proxy != null)
				{
					webRequest.Proxy = request.Proxy;
				}
				foreach (var kv in request.GetAllHeaders())
				{
					if (kv.Key == "Content-Type")
					{
						webRequest.ContentType = kv.Value;
					}
					else
					{
						webRequest.Headers[kv.Key] = kv.Value;
					}
				}
				if (request.Method == HTTPMethod.Post)
				{
					var body = request.GetRawBody() ?? new byte[0];
					webRequest.ContentLength = body.Length;
					using (var stream = webRequest.GetRequestStreamExtended())
					{
						stream.Write(body, 0, body.Length);
					}
				}
				using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
				{
					Fill(result, webResponse);
				}
				response = result;
				isExecuted = true;
			}
			catch (WebException e)
			{
				result.Exception = e;
				var webResponse = e.Response as HttpWebResponse;
				var status = e.Status == WebExceptionStatus.Success ? -1 : (int)e.Status;
				try
				{
					if (webResponse != null)
					{
						Fill(result, webResponse);
					}
				}
				catch (IOException)
				{
					// the error's body ended early (its server went away): the request fails as a broken one
					status = -1;
				}
				// the response first: the worker takes it as soon as it sees the error
				response = result;
				error = status;
			}
			catch (Exception e)
			{
				result.Exception = e;
				response = result;
				error = -1;
			}
		}

		/// <summary>状態、ヘッダ (キーは大文字)、本文を写す</summary>
		private static void Fill(HTTPResponse result, HttpWebResponse webResponse)
		{
			result.Status = (HTTPStatus)(int)webResponse.StatusCode;
			foreach (var key in webResponse.Headers.AllKeys)
			{
				result.Headers[key.ToUpperInvariant()] = webResponse.Headers[key];
			}
			using (var stream = webResponse.GetResponseStreamExtended())
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				result.Bytes = memory.ToArray();
			}
			result.Text = System.Text.Encoding.UTF8.GetString(result.Bytes);
		}
	}
}
