using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// A content server of the tests: the files of a folder, whole (HEAD and GET), on a free 127.0.0.1 port; the GETs are noted.
public sealed class ContentServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string root;
    public readonly List<string> fetched = new List<string>();
    public readonly int port;
    // A file whose GETs send only its first half, chunked, as a transfer that ends early without an error.
    public string cut;

    public ContentServer(string root)
    {
        this.root = root;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    void serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = listener.GetContext(); } catch (Exception) { return; }
            string file = Path.Combine(root, c.Request.Url.AbsolutePath.TrimStart('/'));
            if (!File.Exists(file)) c.Response.StatusCode = 404;
            else
            {
                byte[] bytes = File.ReadAllBytes(file);
                bool half = c.Request.HttpMethod == "GET" && Path.GetFileName(file) == cut;
                if (half) c.Response.SendChunked = true;
                else c.Response.ContentLength64 = bytes.Length;
                if (c.Request.HttpMethod == "GET")
                {
                    lock (fetched) fetched.Add(Path.GetFileName(file));
                    c.Response.OutputStream.Write(bytes, 0, half ? bytes.Length / 2 : bytes.Length);
                }
            }
            c.Response.Close();
        }
    }

    public void Dispose()
    {
        if (listener.IsListening) listener.Stop();
    }
}
