/*
 * Fixed local endpoint. The server listens on ServerAddress, and clients add /signalr, the path
 * where MapSignalR serves hubs.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    internal static class SignalRConfig
    {
        internal const string ServerHub = "RadarTrackerHub";
        private const string Host = "localhost";
        private const int Port = 55500;
        internal static string ServerAddress => $"http://{Host}:{Port}";
        internal static string ServerAddressForClient => $"http://{Host}:{Port}/signalr";
    }
}
