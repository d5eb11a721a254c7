// Stand-in for UnityEngine.WWW: a real HTTP request (or a file:// read) finishing in the background, watched through isDone.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string failure;

        public string url { get; }
        public bool isDone => done;
        /// <summary>
        /// Only 0 or 1, unlike Unity, which reports the fraction downloaded.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public string error => done ? failure : null;
        public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D textureNonReadable
        {
            // A blank 2x2 texture named after the URL; unlike Unity, the downloaded bytes are not
            // decoded.
            get { var t = new Texture2D(2, 2); t.name = Path.GetFileName(url); return t; }
        }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        /// <summary>
        /// The version is ignored and nothing is cached, unlike Unity.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        async Task Fetch(byte[] postData, Hashtable headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    data = await File.ReadAllBytesAsync(new Uri(url).LocalPath, cancel.Token);
                else
                {
                    var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null) request.Content = new ByteArrayContent(postData);
                    if (headers != null)
                        foreach (DictionaryEntry h in headers) request.Headers.TryAddWithoutValidation(h.Key.ToString(), h.Value?.ToString());
                    using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                    {
                        data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e) { failure = e is OperationCanceledException ? "Aborted" : e.Message; }
            done = true;
        }

        public void Dispose() => cancel.Cancel();
    }
}
