// Stand-in for the Unity engine's web requests: real HTTP through System.Net.Http, reporting
// result, error, progress and bytes as Unity does.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Requests run on a thread-pool task through one shared HttpClient; the body streams in 16 KiB
    /// chunks into the stream the download handler opens, and Complete turns it into data or closes
    /// it. Result and error read InProgress and null until the task sets m_Done last, and a cancel,
    /// from timeout or from Dispose before completion, ends as a ConnectionError.
    /// </summary>
    public abstract class DownloadHandler : IDisposable
    {
        internal abstract Stream Open();
        internal virtual void Complete(Stream stream) { stream.Dispose(); }
        public virtual byte[] data { get { return null; } }
        public string text { get { var d = data; return d == null ? null : System.Text.Encoding.UTF8.GetString(d); } }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        byte[] m_Data;
        internal override Stream Open() { return new MemoryStream(); }
        internal override void Complete(Stream stream) { m_Data = ((MemoryStream)stream).ToArray(); stream.Dispose(); }
        public override byte[] data { get { return m_Data; } }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;
        public DownloadHandlerFile(string path) { m_Path = path; }
        internal override Stream Open() { return new FileStream(m_Path, FileMode.Create, FileAccess.Write); }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string m_Url;
        byte[] m_Data;
        AssetBundle m_Bundle;
        internal DownloadHandlerAssetBundle(string url) { m_Url = url; }
        internal override Stream Open() { return new MemoryStream(); }
        internal override void Complete(Stream stream) { m_Data = ((MemoryStream)stream).ToArray(); stream.Dispose(); }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_Data != null) m_Bundle = AssetBundle.FromBytes(m_Data, 0, Path.GetFileName(m_Url));
                return m_Bundle;
            }
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress { get { return webRequest.downloadProgress < 0 ? 0 : webRequest.downloadProgress; } }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle(uri) };
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        /// <summary>
        /// The shared client never uses a proxy and never times out by itself, so only the timeout
        /// property, through the cancellation source, limits a request.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Operation;
        long m_Downloaded;
        long m_Total = -1;
        volatile bool m_Done;
        volatile string m_Error;
        Result m_Result;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isDone { get { return m_Done; } }
        public Result result { get { return m_Done ? m_Result : Result.InProgress; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_Downloaded); } }
        public float downloadProgress
        {
            get
            {
                if (m_Done) return 1f;
                long total = Interlocked.Read(ref m_Total);
                return total <= 0 ? -1f : (float)Interlocked.Read(ref m_Downloaded) / total;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            Task.Run(Run);
            return m_Operation;
        }

        async Task Run()
        {
            try
            {
                // Always a GET, since this stub has no way to set another method or a request
                // body, unlike Unity's UnityWebRequest.
                using (var response = await s_Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
                {
                    responseCode = (long)response.StatusCode;
                    Interlocked.Exchange(ref m_Total, response.Content.Headers.ContentLength ?? -1);
                    if (downloadHandler != null)
                    {
                        var target = downloadHandler.Open();
                        using (var body = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
                        {
                            var buffer = new byte[16384];
                            int read;
                            while ((read = await body.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
                            {
                                target.Write(buffer, 0, read);
                                Interlocked.Add(ref m_Downloaded, read);
                            }
                        }
                        downloadHandler.Complete(target);
                    }
                    if (response.IsSuccessStatusCode) m_Result = Result.Success;
                    else
                    {
                        m_Result = Result.ProtocolError;
                        m_Error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                m_Result = Result.ConnectionError;
                m_Error = m_Disposed ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                m_Result = Result.ConnectionError;
                m_Error = "Cannot connect to destination host (" + e.Message + ")";
            }
            m_Done = true;
            m_Operation.m_IsDone = true;
        }

        volatile bool m_Disposed;
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!m_Done) m_Cancel.Cancel();
            downloadHandler?.Dispose();
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>The older web download object, on the same HTTP as UnityWebRequest.</summary>
    public class WWW : IDisposable
    {
        readonly UnityWebRequest m_Request;
        Texture2D m_Texture;
        AssetBundle m_Bundle;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public string url { get { return m_Request.url; } }
        public bool isDone { get { return m_Request.isDone; } }
        public string error { get { return isDone && m_Request.result != UnityWebRequest.Result.Success ? m_Request.error : null; } }
        public byte[] bytes { get { return isDone ? m_Request.downloadHandler.data : null; } }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && bytes != null) m_Texture = new Texture2D { name = System.IO.Path.GetFileName(url), rawData = bytes };
                return m_Texture;
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && bytes != null) m_Bundle = AssetBundle.FromBytes(bytes, 0, System.IO.Path.GetFileName(url));
                return m_Bundle;
            }
        }
        public void Dispose() { m_Request.Dispose(); }
    }
}
