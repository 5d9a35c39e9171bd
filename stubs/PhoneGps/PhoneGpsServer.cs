// Stand-in for the phone app that reports GNSS fixes: serves its current fix over HTTP on 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PhoneGps
{
    /// <summary>HTTP server answering GET /gPSPoint with the current fix; PUT /gPSPoint sets it.</summary>
    public class PhoneGpsServer : Loopback.LoopbackHttpServer
    {
        public const int DefaultPort = 5080;

        private static readonly string[] Keys = { "latitude", "longitude", "altitude", "accuracy" };
        private readonly object fixLock = new object();
        private readonly double[] fix = { 48.192867244, 16.36853359, 200.0, 1.5 };

        /// <summary>Creates a server for http://127.0.0.1:port/.</summary>
        public PhoneGpsServer(int port) : base(port)
        {
        }

        protected override int Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            if (request.Url.AbsolutePath == "/gPSPoint" && request.HttpMethod == "GET")
            {
                JObject json = new JObject(new JProperty("utcTimeGnss", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture)));
                lock (fixLock)
                {
                    for (int i = 0; i < Keys.Length; i++)
                    {
                        json[Keys[i]] = fix[i];
                    }
                }
                return WriteJson(response, json);
            }
            if (request.Url.AbsolutePath == "/gPSPoint" && request.HttpMethod == "PUT")
            {
                return SetFix(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()) ? 204 : 400;
            }
            return 404;
        }

        /// <summary>Sets the values the JSON object names; false if the body is not such an object.</summary>
        private bool SetFix(string text)
        {
            try
            {
                JObject body = JToken.Parse(text) as JObject;
                if (body == null)
                {
                    return false;
                }
                double[] next = new double[Keys.Length];
                lock (fixLock)
                {
                    for (int i = 0; i < Keys.Length; i++)
                    {
                        next[i] = body[Keys[i]] != null ? (double)body[Keys[i]] : fix[i];
                    }
                    Array.Copy(next, fix, next.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
