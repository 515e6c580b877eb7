// Stand-in for the Unity engine (UnityEngine.Networking, WWW, WWWForm): real HTTP through one HttpClient, finishing on the next frame; plain, renders nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            payload = data;
            contentType = "application/octet-stream";
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>
    /// Sent on the thread pool; it never finishes in the frame that sent it: at the start of each frame
    /// the engine waits (up to 30 s) for the requests sent earlier, then they are done.
    /// isNetworkError: no answer (error = the exception message, responseCode 0); isHttpError: code ≥ 400
    /// (error "HTTP/1.1 404 Not Found"); downloadHandler.text holds the body in both cases ("" if none).
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private UnityWebRequestAsyncOperation operation;
        internal Task<Result> task;
        internal int sentFrame;

        internal sealed class Result
        {
            public long code;
            public string reason, version, failure;
            public byte[] body;
            public Dictionary<string, string> headers;
        }

        public UnityWebRequest() { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>
        /// timeout is stored but never read; every request gets the client's fixed 30 s limit. In
        /// Unity, 0 means no limit and a positive value aborts the request after that many seconds.
        /// </summary>
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Put(string uri, byte[] bodyData)
            => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetRequestHeader(string name) => headers.TryGetValue(name, out string v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            sentFrame = Time.frameCount;
            string m = method, u = url;
            byte[] body = uploadHandler?.payload;
            string contentType = GetRequestHeader("Content-Type") ?? uploadHandler?.contentType;
            var extra = headers.Where(h => !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)).ToArray();
            if (Engine.TearingDown) return operation;   // a world being reset sends nothing; the request never finishes
            task = Task.Run(() => WebRequests.Send(m, u, body, contentType, extra));
            WebRequests.Track(this);
            return operation;
        }
        /// <summary>
        /// Dispose does nothing here, so a sent request stays tracked and is still completed.
        /// Unity's Dispose aborts a request in progress and frees its handlers.
        /// </summary>
        public void Dispose() { }

        internal void Complete(Result r)
        {
            responseHeaders = r.headers;
            if (downloadHandler != null) { downloadHandler.bytes = r.body ?? new byte[0]; downloadHandler.isDone = true; }
            if (r.failure != null)
            {
                isNetworkError = true;
                error = r.failure;
                responseCode = 0;
            }
            else
            {
                responseCode = r.code;
                if (r.code >= 400) error = "HTTP/" + r.version + " " + r.code + " " + r.reason;
            }
            isDone = true;
            operation.Finish();
        }
    }

    internal static class WebRequests
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = true })
        {
            Timeout = TimeSpan.FromSeconds(30)
        };
        private static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();

        internal static void Track(UnityWebRequest r) => inFlight.Add(r);
        internal static void Clear() => inFlight.Clear();

        internal static async Task<UnityWebRequest.Result> Send(string method, string url, byte[] body, string contentType, KeyValuePair<string, string>[] headers)
        {
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
                if (body != null)
                {
                    msg.Content = new ByteArrayContent(body);
                    if (!string.IsNullOrEmpty(contentType)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                foreach (var h in headers)
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using HttpResponseMessage resp = await client.SendAsync(msg).ConfigureAwait(false);
                byte[] bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key] = string.Join(", ", h.Value);
                return new UnityWebRequest.Result
                {
                    code = (long)resp.StatusCode, reason = resp.ReasonPhrase ?? resp.StatusCode.ToString(),
                    version = resp.Version.ToString(2), body = bytes, headers = hs
                };
            }
            catch (Exception e)
            {
                Exception inner = e is HttpRequestException && e.InnerException != null ? e.InnerException : e;
                string message = e is TaskCanceledException ? "Request timeout" : inner.Message;
                return new UnityWebRequest.Result { failure = string.IsNullOrEmpty(message) ? "Cannot connect to destination host" : message };
            }
        }

        /// <summary>Start of a frame: every request sent in an earlier frame finishes now (the host blocks for it).</summary>
        internal static void FinishPending()
        {
            var due = inFlight.Where(r => r.sentFrame < Time.frameCount).ToList();
            if (due.Count == 0) return;
            var clock = Stopwatch.StartNew();
            foreach (UnityWebRequest r in due)
            {
                inFlight.Remove(r);
                TimeSpan left = TimeSpan.FromSeconds(30) - clock.Elapsed;
                UnityWebRequest.Result result = left > TimeSpan.Zero && r.task.Wait(left)
                    ? r.task.Result
                    : new UnityWebRequest.Result { failure = "Request timeout" };
                r.Complete(result);
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>Form fields sent as application/x-www-form-urlencoded.</summary>
    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
            fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    /// <summary>The old web API: a GET (or a form POST) that finishes on the next frame; a coroutine can yield it.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }
        public bool isDone => request.isDone;
        public override bool keepWaiting => !request.isDone;
        public float progress => isDone ? 1f : 0f;

        /// <summary>The body ("" while not done or when nothing answered).</summary>
        public string text => isDone ? request.downloadHandler.text : "";

        /// <summary>null on success; the failure, or "404 Not Found" for HTTP errors.</summary>
        public string error => !isDone ? null
            : request.isNetworkError ? request.error
            : request.isHttpError ? request.error.Substring(request.error.IndexOf(' ') + 1) : null;

        public void Dispose() => request.Dispose();
    }
}
