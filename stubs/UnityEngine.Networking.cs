// Stand-in for Unity's web requests (UnityWebRequest, WWWForm, WWW): real HTTP through HttpClient,
// done at once, so a coroutine that yields on it resumes the next frame. The setting UNITY_WEB_BASE
// (say http://127.0.0.1:5080) replaces the scheme and host of every request.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly HttpMethod method;
        readonly string url;
        readonly HttpContent content;
        public bool isNetworkError, isHttpError;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        UnityWebRequest(HttpMethod method, string url, HttpContent content)
        {
            this.method = method;
            this.url = url;
            this.content = content;
        }

        internal static string Rebase(string url)
        {
            string web = Environment.GetEnvironmentVariable("UNITY_WEB_BASE");
            return string.IsNullOrEmpty(web) ? url : web.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(HttpMethod.Get, uri, null); }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formData.fields));
        }

        /// <summary>
        /// Sends and waits for the whole response inside this call, whereas Unity returns at once
        /// and completes the request over later frames.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                HttpResponseMessage response = client.Send(new HttpRequestMessage(method, Rebase(url)) { Content = content });
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException?.Message ?? e.Message;
            }
            return new UnityWebRequestAsyncOperation { isDone = true, progress = 1 };
        }

        public void Dispose() { content?.Dispose(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>Fetches at once, done from the next frame on; texture has the PNG's width and height.</summary>
    public class WWW
    {
        readonly int frame = Time.frameCount;
        public bool isDone { get { return Time.frameCount > frame; } }
        public string error;
        public Texture2D texture;

        public WWW(string url)
        {
            var request = Networking.UnityWebRequest.Get(url);
            request.SendWebRequest();
            error = request.error;
            byte[] png = request.downloadHandler.data;
            // No pixels are decoded; width and height are read as big-endian integers at byte
            // offsets 16 and 20, where a PNG header keeps them, whereas Unity's WWW decodes the
            // image itself.
            if (error == null && png.Length >= 24)
                texture = new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = url };
            else
                error = error ?? "not an image: " + url;
        }

        static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
    }
}
