// Stand-in for the GeoAR database server: serves landmarks and facades from data/*.json over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GeoAr
{
    /// <summary>HTTP server answering /digitallandmarks/type/{type} and /facades/code/{code}.</summary>
    public class GeoArServer : Loopback.LoopbackHttpServer
    {
        public const int DefaultPort = 5081;

        private const string LandmarksPath = "/digitallandmarks/type/";
        private const string FacadesPath = "/facades/code/";
        private JArray landmarks;
        private JArray facades;

        /// <summary>Creates a server for http://127.0.0.1:port/.</summary>
        public GeoArServer(int port) : base(port)
        {
        }

        /// <summary>Reads the data files and starts listening.</summary>
        public override void Start()
        {
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            landmarks = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(data, "landmarks.json")))["features"];
            facades = JArray.Parse(File.ReadAllText(Path.Combine(data, "facades.json")));
            base.Start();
        }

        protected override int Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            JToken json = Select(request);
            return json == null ? 404 : WriteJson(response, json);
        }

        /// <summary>The JSON answer for a request, or null when nothing is served there.</summary>
        private JToken Select(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod != "GET")
            {
                return null;
            }
            if (path.StartsWith(LandmarksPath, StringComparison.Ordinal) && path.Length > LandmarksPath.Length)
            {
                string type = Uri.UnescapeDataString(path.Substring(LandmarksPath.Length));
                return new JObject(
                    new JProperty("type", "FeatureCollection"),
                    new JProperty("features", new JArray(landmarks.Where(f => (string)f["properties"]["type"] == type))));
            }
            if (path.StartsWith(FacadesPath, StringComparison.Ordinal) && path.Length > FacadesPath.Length)
            {
                string code = Uri.UnescapeDataString(path.Substring(FacadesPath.Length));
                return new JArray(facades.Where(f => (string)f["code"] == code));
            }
            return null;
        }
    }
}
