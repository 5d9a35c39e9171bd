using System;
using Newtonsoft.Json.Linq;

namespace dll_3
{
    /// <summary>
    /// One GNSS fix reported by the phone app, parsed from its JSON message.
    /// </summary>
    public class GPSPoint
    {
        public DateTime utcTimeGnss;
        public float accuracy;
        public double latitude;
        public double longitude;
        public double altitude;

        public GPSPoint(string message)
        {
            JObject fix = JObject.Parse(message);
            utcTimeGnss = ((DateTime)fix["utcTimeGnss"]).ToUniversalTime();
            accuracy = (float)fix["accuracy"];
            latitude = (double)fix["latitude"];
            longitude = (double)fix["longitude"];
            altitude = (double)fix["altitude"];
        }
    }
}
