// Stand-in for the updater's version server and download server: serves the files of a folder
// over HTTP GET on 127.0.0.1 at the port it is given (the one in LocalVersion.xml's VersionInfoURL).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateServer
{
    public sealed class FolderServer : IDisposable
    {
        readonly string root;
        readonly HttpListener listener = new HttpListener();
        Thread thread;

        public FolderServer(string folder, int port)
        {
            root = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        public void Dispose() => Stop();

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }

                string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                string path = Path.GetFullPath(Path.Combine(root, relative));
                try
                {
                    if (context.Request.HttpMethod != "GET" || !path.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(path))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        byte[] body = File.ReadAllBytes(path);
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
                catch (HttpListenerException) { }
                catch (IOException) { }
            }
        }
    }
}
