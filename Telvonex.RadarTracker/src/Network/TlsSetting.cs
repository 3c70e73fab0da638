using System.Net;

namespace Telvonex.RadarTracker.Network
{
    public static class TlsSetting
    {
        public static void EnableTlsSetting()
        {
            // Adds TLS 1.1, 1.2 and 1.3 to the available TLS versions.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
        }
    }
}
