// Stand-in for the phone app that reports GNSS fixes: runs PhoneGpsServer until the process is killed.
using System;
using System.Globalization;
using System.Threading;

namespace PhoneGps
{
    /// <summary>Console entry point of the phone stand-in.</summary>
    public static class Program
    {
        /// <summary>Starts the server on args[0] or the default port and keeps running.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : PhoneGpsServer.DefaultPort;
            PhoneGpsServer server = new PhoneGpsServer(port);
            server.Start();
            Console.WriteLine("PhoneGps listening on http://127.0.0.1:{0}/gPSPoint", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
