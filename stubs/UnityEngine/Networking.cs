// Stand-in for the Unity engine's UnityWebRequest: requests are sent for real over HttpClient, through the
// proxy named by http_proxy when it is set.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
        public byte[] data { get; internal set; } = new byte[0];
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        string url;
        Dictionary<string, string> form;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => new UnityWebRequest { url = uri, form = formFields };

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            lock (clients)
            {
                if (!clients.TryGetValue(proxy, out HttpClient client))
                {
                    var handler = new HttpClientHandler { UseProxy = proxy != "", Proxy = proxy != "" ? new WebProxy(proxy) : null };
                    clients[proxy] = client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) };
                }
                return client;
            }
        }

        /// <summary>
        /// A second call sends the request again in this stub; Unity throws instead.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            HttpClient client = Client();
            op.work = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form));
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    downloadHandler.text = System.Text.Encoding.UTF8.GetString(downloadHandler.data);
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
            });
            Engine.Track(op);
            return op;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
