/*
 * Checks and controls one Windows service by its service name: whether it is installed and
 * running, setting it to restart on failure, and stopping, starting or restarting it. Start and
 * stop wait up to timeoutSec, 90 seconds, for the target status.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;

namespace Telvonex.RadarTracker.Service
{
    public class RadarTrackingService
    {
        private readonly String serviceName = "TELVONEX Radar Autotracking for PTZ";
        private readonly int timeoutSec = 90;

        public RadarTrackingService()
        {
        }

        public bool IsInstalled
        {
            // Compares against ServiceName, the service's short name, not its display name.
            get { return ServiceController.GetServices().Any(s => s.ServiceName == serviceName); }
        }

        public bool IsRunning
        {
            get
            {
                // Checked first because reading Status for a service that is not installed throws.
                if (!IsInstalled) return false;

                using ServiceController controller = new ServiceController(serviceName);
                if (controller.Status == ServiceControllerStatus.Running)
                    return true;
                return false;
            }
        }

        public void EnableRecovery()
        {
            using Process p = new Process();
            p.StartInfo.FileName = "sc";
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Runs sc failure so the service restarts 60000 ms, one minute, after a failure, with
            // a reset period of 0.
            p.StartInfo.Arguments = string.Format("failure \"{0}\" reset= 0 actions= restart/60000", serviceName);
            p.Start();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception("Exit code was non-zero: " + p.ExitCode.ToString());
        }

        public void StartService()
        {
            using ServiceController serviceController = new ServiceController(serviceName);
            var timeout = TimeSpan.FromSeconds(timeoutSec);

            // WaitForStatus throws a System.ServiceProcess.TimeoutException if Running is not
            // reached within 90 seconds.
            if (serviceController.Status != ServiceControllerStatus.Running)
            {
                serviceController.Start();
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
        }

        public void StopService()
        {
            using ServiceController serviceController = new ServiceController(serviceName);
            var timeout = TimeSpan.FromSeconds(timeoutSec);
            if (serviceController.Status == ServiceControllerStatus.Running)
            {
                serviceController.Stop();
            }
            else if (serviceController.Status == ServiceControllerStatus.StartPending)
            {
                // A service still starting is first allowed to reach Running and then stopped.
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
                serviceController.Stop();
            }
            // Other statuses, such as StopPending or Stopped, only wait here for Stopped.
            serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
        }

        public void RestartService()
        {
            // StopService waits for Stopped, so StartService begins from a stopped service.
            StopService();
            StartService();
        }
    }
}
