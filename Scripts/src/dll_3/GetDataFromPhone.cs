using System;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace dll_3
{
    /// <summary>
    /// Requests data from the app running in the phone, which answers over the phone's hotspot.
    /// </summary>
    public static class GetDataFromPhone
    {
        public enum possibleGetRequest
        {
            gPSPoint
        }

        /// <summary>
        /// The port the phone app answers on.
        /// </summary>
        public const int port = 5080;

        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// The device's default gateway, which is the phone's hotspot; the environment variable
        /// PHONE_GATEWAY names another address instead. Throws when there is no gateway.
        /// </summary>
        public static string GetDefaultGateway()
        {
            string gateway = Environment.GetEnvironmentVariable("PHONE_GATEWAY");
            if (!string.IsNullOrEmpty(gateway))
                return gateway;

            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(networkInterface => networkInterface.OperationalStatus == OperationalStatus.Up)
                .SelectMany(networkInterface => networkInterface.GetIPProperties().GatewayAddresses)
                .Select(gatewayAddress => gatewayAddress.Address)
                .First(address => address.AddressFamily == AddressFamily.InterNetwork)
                .ToString();
        }

        /// <summary>
        /// Sends the request to the phone app; its reply body is the message.
        /// </summary>
        public static async Task<string> GetData(string address, possibleGetRequest getRequestType)
        {
            HttpResponseMessage response = await httpClient.GetAsync(string.Format("http://{0}:{1}/{2}", address, port, getRequestType));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}
