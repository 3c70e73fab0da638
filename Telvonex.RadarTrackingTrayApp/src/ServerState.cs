/*
 * Enumerates server conditions from unknown or not installed, through starting, stopping and
 * restarting, to running.
 */
using System.ServiceProcess;

namespace Telvonex.RadarTrackingTrayApp
{
    enum ServerState
    {
        Unknown,
        NotInstalled,
        NotRunning,
        NoConnection,
        RunningWithErrors,
        Starting,
        Stopping,
        Restarting,
        Running
    }
}
