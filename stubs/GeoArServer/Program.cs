// Stand-in for the GeoAR database server: runs GeoArServer until the process is killed.
using System;
using System.Globalization;
using System.Threading;

namespace GeoAr
{
    /// <summary>Console entry point of the GeoAR server stand-in.</summary>
    public static class Program
    {
        /// <summary>Starts the server on args[0] or the default port and keeps running.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : GeoArServer.DefaultPort;
            GeoArServer server = new GeoArServer(port);
            server.Start();
            Console.WriteLine("GeoArServer listening on http://127.0.0.1:{0}", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
