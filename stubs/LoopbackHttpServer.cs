// Shared by the stand-ins in stubs/PhoneGps and stubs/GeoArServer: an HTTP listener on 127.0.0.1
// answering requests on a background thread.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Loopback
{
    public abstract class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Creates a server for http://127.0.0.1:port/.</summary>
        protected LoopbackHttpServer(int port)
        {
            listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port));
        }

        /// <summary>Starts listening; requests are handled on a background thread.</summary>
        public virtual void Start()
        {
            listener.Start();
            new Thread(Run) { IsBackground = true, Name = GetType().Name }.Start();
        }

        /// <summary>Stops listening.</summary>
        public void Stop()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
        }

        /// <summary>Stops the server.</summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>Answers one request and returns its status code.</summary>
        protected abstract int Handle(HttpListenerRequest request, HttpListenerResponse response);

        /// <summary>Writes the JSON body of a 200 answer.</summary>
        protected static int WriteJson(HttpListenerResponse response, JToken json)
        {
            byte[] body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            response.ContentType = "application/json";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            return 200;
        }

        private void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    context.Response.StatusCode = Handle(context.Request, context.Response);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }
}
