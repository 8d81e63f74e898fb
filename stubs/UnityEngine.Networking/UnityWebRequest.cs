// Stand-in for the engine's UnityWebRequest: real HTTP GETs through HttpClient. The setting
// GAME_WEB_ROOT (such as http://127.0.0.1:5080) sends https://HOST/PATH to
// $GAME_WEB_ROOT/HOST/PATH; unset, the URL is used as it is.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string _url;

        public UnityWebRequest(string url, DownloadHandler handler)
        {
            _url = url;
            downloadHandler = handler;
        }

        public DownloadHandler downloadHandler { get; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, new DownloadHandler());

        internal static string Resolve(string url)
        {
            var root = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
            if (string.IsNullOrEmpty(root) || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return url;
            }
            return root.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery;
        }

        public AsyncOperation SendWebRequest()
        {
            var operation = new AsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using var response = await _client.GetAsync(Resolve(_url));
                    isHttpError = !response.IsSuccessStatusCode;
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception)
                {
                    isNetworkError = true;
                }
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>Releases the downloaded body.</summary>
        public void Dispose() => downloadHandler.data = new byte[0];
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest request)
        {
            var texture = new Texture2D(1, 1);
            texture.LoadImage(request.downloadHandler.data);
            return texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, new DownloadHandlerTexture());
    }
}
