using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jackpot.Network
{
	/// <summary>
	/// WWW で通信するワーカー. WWWCreator で作った WWW の完了をフレームごとに待ち、結果をハンドラに渡す.
	/// </summary>
	public class WWWWorker : HTTPWorker
	{
		private WWWCreator creator;
		private WWW www;

		public override void Initialize()
		{
			creator = new WWWCreator();
			Request = null;
		}

		public override void Connect(HTTPRequest request)
		{
			if (IsConnected || request == null)
			{
				return;
			}
			Request = request;
			StartCoroutine(InternalConnect());
		}

		public override void Disconnect()
		{
			if (www != null)
			{
				www.Dispose();
				www = null;
			}
			Request = null;
		}

		private IEnumerator InternalConnect()
		{
			var request = Request;
			www = creator.Create(request);
			var current = www;
			while (Request == request && !current.isDone)
			{
				yield return null;
			}
			if (Request != request)
			{
				yield break;
			}

			var response = new HTTPResponse(current.responseHeaders ?? new Dictionary<string, string>(), current.error);
			response.Bytes = current.bytes;
			response.Text = current.text;
			www = null;
			Request = null;

			if (response.HasErrorText)
			{
				if (request.ErrorHandler != null)
				{
					request.ErrorHandler(request, response);
				}
			}
			else if (request.ResponseHandler != null)
			{
				request.ResponseHandler(request, response);
			}
		}
	}
}
