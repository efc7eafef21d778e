// Stands in for Unity's UnityEngine.WWW: an HTTP request made at once on a background task (GET, or POST when
// there is a body); coroutines wait for it while keepWaiting. Asset bundle downloads answer a blank bundle.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task task;
        private byte[] responseBytes = new byte[0];
        private string failure;
        private Dictionary<string, string> headersReceived = new Dictionary<string, string>();
        private AssetBundle bundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            this.task = Task.Run(() => this.Send(postData, headers));
        }

        private WWW(string url, AssetBundle bundle)
        {
            this.url = url;
            this.bundle = bundle;
            this.task = Task.CompletedTask;
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return this.task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !this.isDone; }
        }

        public float progress
        {
            get { return this.isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return this.isDone ? this.failure : null; }
        }

        public byte[] bytes
        {
            get { return this.isDone ? this.responseBytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(this.bytes); }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return this.isDone ? this.headersReceived : new Dictionary<string, string>(); }
        }

        public AssetBundle assetBundle
        {
            get { return this.bundle; }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url, new AssetBundle());
        }

        private async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, this.url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    this.responseBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    Dictionary<string, string> received = new Dictionary<string, string>();
                    received["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    this.headersReceived = received;
                    if (!response.IsSuccessStatusCode)
                    {
                        this.failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                this.failure = e.Message;
            }
        }

        public void Dispose()
        {
        }
    }
}
