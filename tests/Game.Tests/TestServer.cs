// A small HTTP server on 127.0.0.1 for the tests: serves the files put in it, counts the
// requests, and keeps what is posted to it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Serves the bytes in files under the URL path with its leading slash removed, counts every
/// request per path in hits, and queues each POST body in posts; all three are concurrent
/// collections because the serving loop runs on a pool thread while tests read them.
/// </summary>
sealed class TestServer : IDisposable
{
    readonly HttpListener m_Listener = new HttpListener();
    public readonly ConcurrentDictionary<string, byte[]> files = new ConcurrentDictionary<string, byte[]>();
    public readonly ConcurrentDictionary<string, int> hits = new ConcurrentDictionary<string, int>();
    public readonly ConcurrentQueue<string> posts = new ConcurrentQueue<string>();
    public readonly string url;
    /// <summary>The file named here is sent half at first, the rest once release is set.</summary>
    public string halfFile;
    public readonly ManualResetEventSlim release = new ManualResetEventSlim();

    public TestServer()
    {
        // Binding to port 0 lets the system pick a free loopback port; it is read back and
        // released so that HttpListener can take the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        m_Listener.Prefixes.Add(url);
        m_Listener.Start();
        // Serve runs in the background, so the constructor returns as soon as the listener is
        // started.
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once Dispose closes the listener, and the catch ends the
            // loop.
            try { ctx = await m_Listener.GetContextAsync(); }
            catch (Exception) { return; }
            string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
            // The count is taken before handling, so POSTs and 404s are counted too.
            hits.AddOrUpdate(path, 1, (k, v) => v + 1);
            if (ctx.Request.HttpMethod == "POST")
            {
                // A POST body is always kept as text, whatever the path, and is never looked up in
                // files.
                using (var reader = new StreamReader(ctx.Request.InputStream)) posts.Enqueue(reader.ReadToEnd());
                ctx.Response.StatusCode = 200;
            }
            else if (files.TryGetValue(path, out var data))
            {
                // The full length is declared before the first write, so a client that has
                // received only the first half knows the rest is still to come.
                ctx.Response.ContentLength64 = data.Length;
                // For a 10-byte file named by halfFile, bytes 0–4 are written and flushed, the
                // loop waits, and bytes 5–9 follow; any other file gets an empty first write and
                // then all of its bytes.
                int half = path == halfFile ? data.Length / 2 : 0;
                ctx.Response.OutputStream.Write(data, 0, half);
                ctx.Response.OutputStream.Flush();
                // The wait gives up after 10 seconds even if release is never set, and release is
                // never reset here; requests are handled one at a time, so a paused file holds up
                // every later request.
                if (half > 0) release.Wait(10000);
                ctx.Response.OutputStream.Write(data, half, data.Length - half);
            }
            else ctx.Response.StatusCode = 404;
            ctx.Response.Close();
        }
    }

    /// <summary>
    /// Closing the listener makes IsListening false and fails the pending GetContextAsync, which
    /// stops Serve.
    /// </summary>
    public void Dispose() { m_Listener.Close(); }
}
