// Stands in for Unity's UnityEngine.WWW: an HTTP GET (no post data) or POST started at construction on a
// background task; isDone turns true when the answer (or the failure, in error) is in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly Task task;
        private volatile bool done;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                message.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (var kv in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && message.Content != null)
                    {
                        message.Content.Headers.Remove(kv.Key);
                        message.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                }
            }
            this.task = Task.Run(() => this.Run(message));
        }

        public bool isDone
        {
            get { return this.done; }
        }

        /// <summary>null, or the failure ("404 Not Found" for an HTTP error status).</summary>
        public string error { get; private set; }

        public byte[] bytes { get; private set; }

        public string text
        {
            get { return this.bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(this.bytes); }
        }

        /// <summary>Header names upper-cased, with "STATUS" holding the status line.</summary>
        public Dictionary<string, string> responseHeaders { get; private set; }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url, null, null);
        }

        public void Dispose()
        {
        }

        private void Run(HttpRequestMessage message)
        {
            try
            {
                using (var response = Client.SendAsync(message).Result)
                {
                    var headers = new Dictionary<string, string>();
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                    {
                        headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    }
                    headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    this.responseHeaders = headers;
                    this.bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        this.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                this.error = e.GetBaseException().Message;
            }
            this.done = true;
        }
    }
}
