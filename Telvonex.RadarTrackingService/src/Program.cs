/*
 * Hands the process to the Windows service host, running TrackingService.
 */
using System.ServiceProcess;

namespace Telvonex.RadarTrackingService
{
    internal static class Program
    {
        private static void Main()
        {
            ServiceBase.Run(new TrackingService());
        }
    }
}
