// Stands in for UnityEngine.Networking.UnityWebRequest and WWW: real HTTP through HttpClient.
// For determinism, checking a request (isDone, or a coroutine waiting on it) blocks until it has finished
// (at most 10 s), so a given number of frames always sees the same result. A refused connection is a network error.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(m_Data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone { get { webRequest.Wait(); return true; } }
    }

    public class UnityWebRequest
    {
        enum Result { InProgress, Success, ConnectionError, ProtocolError }
        static readonly HttpClient s_client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly object m_Lock = new object();
        Task m_Task;
        Result m_Result;
        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError => m_Result == Result.ConnectionError;
        public bool isHttpError => m_Result == Result.ProtocolError;
        public bool isDone { get { Wait(); return m_Result != Result.InProgress; } }

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Task == null) m_Task = Run();
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        async Task Run()
        {
            try
            {
                // This 10 s token is a fixed limit that cannot be changed; a Unity request has no
                // time limit unless its timeout property is set.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                using (var resp = await s_client.GetAsync(url, cts.Token).ConfigureAwait(false))
                {
                    var bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    int code = (int)resp.StatusCode;
                    Finish(code, bytes, code >= 400 ? Result.ProtocolError : Result.Success, code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null);
                }
            }
            catch (Exception e)
            {
                Finish(0, new byte[0], Result.ConnectionError, e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host");
            }
        }
        void Finish(long code, byte[] data, Result r, string err)
        {
            lock (m_Lock)
            {
                if (m_Result != Result.InProgress) return;
                responseCode = code; downloadHandler.m_Data = data; error = err; m_Result = r;
            }
        }
        internal void Wait()
        {
            if (m_Task != null && !m_Task.Wait(TimeSpan.FromSeconds(11))) Finish(0, new byte[0], Result.ConnectionError, "Request timeout");
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest m_Request;
        public WWW(string url) { m_Request = UnityWebRequest.Get(url); m_Request.SendWebRequest(); }
        public bool isDone => m_Request.isDone;
        public override bool keepWaiting => !isDone;
        public string error { get { m_Request.Wait(); return m_Request.error; } }
        public Texture2D texture { get { m_Request.Wait(); var t = new Texture2D(2, 2); t.LoadImage(m_Request.downloadHandler.m_Data); return t; } }
        // Nothing native to release here: HttpClient's response is disposed when the request finishes.
        public void Dispose() { }
    }
}
