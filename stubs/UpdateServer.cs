// Stand-in for the update server that the CheckUpdate dialog asks: an HTTP server on this
// machine that answers every GET with the newest version it was given.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class UpdateServer
    {
        private readonly HttpListener listener = new HttpListener();
        public string Version;

        public UpdateServer(string prefix, string version)
        {
            Version = version;
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(Version);
                    context.Response.ContentType = "text/plain";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The listener was closed.
                }
            }
        }
    }
}
