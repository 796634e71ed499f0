// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm: the old request API over the same transport
// as UnityWebRequest; a WWW is yielded on until its reply has arrived.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly CancellationTokenSource m_Abort = new CancellationTokenSource();
        private byte[] m_Bytes = Array.Empty<byte>();
        private string m_Error;
        private volatile bool m_Done;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        private WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            StubHttp.Send(postData == null ? "GET" : "POST", url, headers ?? new Dictionary<string, string>(), postData, null, 0, m_Abort.Token)
                .ContinueWith(t =>
                {
                    m_Bytes = t.Result.Body;
                    m_Error = t.Result.Error;
                    // With the reply known at once (offline or unlisted host), this runs inside
                    // the constructor, so isDone is already true; a Unity WWW finishes later, in
                    // the frame loop.
                    m_Done = true;
                }, TaskContinuationOptions.ExecuteSynchronously);
        }

        public bool isDone => m_Done;
        public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes) : "";
        public string error => m_Done ? m_Error : null;

        // No image decoding here: every reply gives Unity's 8x8 placeholder texture.
        public Texture2D texture => new Texture2D(8, 8);

        public override bool keepWaiting => !m_Done;

        public void Dispose() => m_Abort.Cancel();
    }

    public class WWWForm
    {
        private readonly List<string> m_Fields = new List<string>();

        public void AddField(string fieldName, string value) =>
            m_Fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? ""));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields));

        public Dictionary<string, string> headers =>
            new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }
}
