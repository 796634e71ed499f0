// Stand-in for UnityEngine.Networking.UnityWebRequest and its handlers: real HTTP through one shared
// HttpClient; hosts listed in STUB_HOSTS go to the local stand-in servers, other hosts are not reached.
// While the device is offline (Application.SetInternetReachability) every request fails as a connection error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        private readonly string m_Url;
        private readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        private readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation m_Operation;

        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            m_Url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public static UnityWebRequest Put(string uri, string bodyData) =>
            new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData)));

        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE", null, null);

        public void SetRequestHeader(string name, string value)
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot set headers");
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            var op = m_Operation = new UnityWebRequestAsyncOperation();
            StubHttp.Send(method, m_Url, m_Headers, uploadHandler?.data, uploadHandler?.contentType, timeout, m_Abort.Token)
                .ContinueWith(t =>
                {
                    var reply = t.Result;
                    responseCode = reply.Code;
                    error = reply.Error;
                    if (downloadHandler != null) downloadHandler.m_Data = reply.Body;
                    Thread.MemoryBarrier();
                    // When Send hands back an already finished task (offline or unlisted host),
                    // this continuation runs inline, so the operation is complete before
                    // SendWebRequest returns; otherwise it runs on the thread that finished the
                    // exchange, not in a frame loop as Unity does.
                    op.Complete();
                }, TaskContinuationOptions.ExecuteSynchronously);
            return op;
        }

        [Obsolete("Use SendWebRequest()")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        // Like Unity, disposing a request still in flight aborts it.
        public void Dispose() => m_Abort.Cancel();
    }

    /// <summary>
    /// Unlike Unity's, this operation has no webRequest property, so a caller must keep its own
    /// reference to the request.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public abstract class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public string text => m_Data == null || m_Data.Length == 0 ? "" : Encoding.UTF8.GetString(m_Data);
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    // The transport shared by UnityWebRequest and WWW.
    internal static class StubHttp
    {
        internal sealed class Reply
        {
            public long Code;
            public byte[] Body = Array.Empty<byte>();
            public string Error;
        }

        private static readonly HttpClient Client =
            new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        // The URL with its authority replaced by the base that STUB_HOSTS maps it to; null when unlisted.
        private static string Route(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return null;
            var hosts = Environment.GetEnvironmentVariable("STUB_HOSTS") ?? "";
            foreach (var pair in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int eq = pair.IndexOf('=');
                // Keys are matched against Uri.Authority, which omits a default port, so a key
                // that writes out the scheme's default port never matches; on a match the mapped
                // base replaces scheme, host and port while path and query are kept.
                if (eq > 0 && string.Equals(pair.Substring(0, eq).Trim(), uri.Authority, StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(eq + 1).Trim().TrimEnd('/') + uri.PathAndQuery;
            }
            return null;
        }

        internal static Task<Reply> Send(string method, string url, IEnumerable<KeyValuePair<string, string>> headers,
            byte[] body, string contentType, int timeoutSeconds, CancellationToken abort)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return Task.FromResult(new Reply { Error = "Cannot connect to destination host" });
            var target = Route(url);
            if (target == null) return Task.FromResult(new Reply { Error = "Cannot resolve destination host" });
            var message = new HttpRequestMessage(new HttpMethod(method), target);
            if (body != null) message.Content = new ByteArrayContent(body);
            foreach (var h in headers)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                else if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            message.Content?.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
            return Exchange(message, timeoutSeconds, abort);
        }

        private static async Task<Reply> Exchange(HttpRequestMessage message, int timeoutSeconds, CancellationToken abort)
        {
            var reply = new Reply();
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(abort);
            // Any int is a valid timeout in Unity; beyond what a timer can hold (about 49 days) it never ends.
            if (timeoutSeconds > 0 && timeoutSeconds < 4000000) cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            try
            {
                using (message)
                using (var response = await Client.SendAsync(message, cts.Token).ConfigureAwait(false))
                {
                    reply.Body = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                    reply.Code = (long)response.StatusCode;
                    if (reply.Code >= 400) reply.Error = "HTTP/1.1 " + reply.Code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                reply.Error = abort.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException)
            {
                reply.Error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                reply.Error = e.Message;
            }
            return reply;
        }
    }
}
