// Stand-in for UnityEngine's WWW, WWWForm and UnityEngine.Networking's UnityWebRequest: real HTTP to hosts mapped by GAME_HOSTS (Unity engine is not on this machine).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class NetResult
    {
        public string text = "", error;
        public long code;
        public bool networkError;
    }

    internal static class Net
    {
        /// <summary>
        /// Every request here has a 15-second limit and goes direct, with no proxy.
        /// UnityWebRequest's default timeout of 0 means no limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>Rewrites the URL's host through GAME_HOSTS ("host=127.0.0.1:port,..."); null when unmapped.</summary>
        private static Uri Map(string url)
        {
            // Only loopback URLs and hosts listed in GAME_HOSTS are reached here, always over
            // plain http; other hosts fail as a network error. Unity sends to any host with the
            // URL's own scheme.
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return null;
            if (uri.IsLoopback) return uri;
            foreach (string pair in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(','))
            {
                string[] kv = pair.Split('=');
                if (kv.Length != 2 || !string.Equals(kv[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string[] hp = kv[1].Trim().Split(':');
                var b = new UriBuilder(uri) { Scheme = "http", Host = hp[0] };
                b.Port = hp.Length > 1 ? int.Parse(hp[1]) : 80;
                return b.Uri;
            }
            return null;
        }

        internal static Task<NetResult> Send(string url, WWWForm form)
        {
            Uri uri = Map(url);
            if (uri == null)
                return Task.FromResult(new NetResult { error = "No address for this host here (offline)", networkError = true });
            return Task.Run(async () =>
            {
                var r = new NetResult();
                try
                {
                    HttpResponseMessage resp = form == null
                        ? await client.GetAsync(uri)
                        : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
                    r.code = (long)resp.StatusCode;
                    r.text = await resp.Content.ReadAsStringAsync();
                    if (!resp.IsSuccessStatusCode) r.error = "HTTP/1.1 " + r.code + " " + resp.ReasonPhrase;
                }
                catch (Exception)
                {
                    r.error = "The server did not answer";
                    r.networkError = true;
                }
                return r;
            });
        }

        /// <summary>Holds the frame until a request in flight is answered, so the coroutine resumes on this frame.</summary>
        internal static void Await(object wait)
        {
            Task t = (wait as WWW)?.task ?? (wait as Networking.UnityWebRequestAsyncOperation)?.webRequest.task;
            // This blocks the main thread for up to 20 seconds. Unity never blocks the frame; it
            // resumes the coroutine on a later frame once the request is done.
            t?.Wait(TimeSpan.FromSeconds(20));
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : CustomYieldInstruction
    {
        internal readonly Task<NetResult> task;

        public WWW(string url, WWWForm form) { task = Net.Send(url, form); }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public string text { get { return isDone ? task.Result.text : ""; } }
        public override bool keepWaiting { get { return !isDone; } }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private readonly WWWForm form;
        internal Task<NetResult> task;

        private UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, formData); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Net.Send(url, form);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public bool isDone { get { return task != null && task.IsCompleted; } }
        private NetResult result { get { return isDone ? task.Result : new NetResult(); } }
        public bool isNetworkError { get { return result.networkError; } }
        public bool isHttpError { get { return result.code >= 400; } }
        public string error { get { return result.error; } }
        public DownloadHandler downloadHandler { get { return new DownloadHandler { text = result.text }; } }
        public void Dispose() { }
    }
}
