/*
 * Controls a Windows service by name through ServiceController. Start, stop and restart poll the
 * status until the target state is reached or the timeout passes; the timeout is 90 seconds unless
 * one is given. Each operation refreshes the status first and acts on the current state.
 * EnableRecovery sets the failure action through the sc tool.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;


namespace Telvonex.RadarTracker.Util
{
  public sealed class ServiceManager : IDisposable
  {
    private readonly ServiceController serviceController;
    private readonly string            serviceName;
    private readonly TimeSpan          timeout = TimeSpan.FromSeconds(90);

    public ServiceManager(string serviceName, TimeSpan? timeout = null)
    {
      this.serviceName = serviceName;
      serviceController = new ServiceController(serviceName);

      if (timeout != null) this.timeout = (TimeSpan)timeout;
    }

    /// <summary>
    /// Enumerates all installed services on every read.
    /// </summary>
    public bool IsInstalled => ServiceController.GetServices().Any(s => s.ServiceName == serviceName);
    public bool IsRunning
    { 
      get
      {
        // Checking installation first avoids reading the status of a service that doesn't exist.
        if (!IsInstalled) return false;
        serviceController.Refresh();
        return serviceController.Status == ServiceControllerStatus.Running;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public void EnableRecovery()
    {
      using var process = new Process();
      process.StartInfo.FileName = "sc";
      process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
      // Quotes in the name are backslash-escaped so the name stays one quoted argument.
      var escapedServiceName = serviceName?.Replace("\"", "\\\"");
      // reset= 0 and restart/60000 ask for a restart 60 seconds after a failure.
      process.StartInfo.Arguments = $"failure \"{escapedServiceName}\" reset= 0 actions= restart/60000";
      process.Start();
      process.WaitForExit();
      // sc reports failure only through its exit code, which the exception carries.
      if (process.ExitCode != 0) throw new Exception($"Exit code was non-zero: {process.ExitCode}");
    }

    public async Task StartServiceAsync(CancellationToken ct = default)
    {
      serviceController.Refresh();
      // A service still stopping is waited out to Stopped before Start. StartPending and Running
      // issue no Start and are only waited on.
      if (serviceController.Status == ServiceControllerStatus.StopPending)
      {
        // Service is in the process of stopping, we're waiting for this to complete ...
        await WaitForServiceStatusAsync(ServiceControllerStatus.Stopped, timeout, ct).ConfigureAwait(false);

        // And always start the service
        serviceController.Start();
      }
      else if (serviceController.Status != ServiceControllerStatus.StartPending
               && serviceController.Status != ServiceControllerStatus.Running)
      {
        // Service is neither pending nor running, start it.
        serviceController.Start();
      }

      // we're waiting for the start request to complete.
      await WaitForServiceStatusAsync(ServiceControllerStatus.Running, timeout, ct).ConfigureAwait(false);
    }

    public async Task StopServiceAsync(CancellationToken ct = default)
    {
      serviceController.Refresh();
      switch (serviceController.Status)
      {
        case ServiceControllerStatus.Running:
          serviceController.Stop();
          // goto case jumps to the shared wait for Stopped after Stop is issued.
          goto case ServiceControllerStatus.Stopped;

        case ServiceControllerStatus.StartPending:
          // Service is in the process of starting, we're waiting for this to complete ...
          await WaitForServiceStatusAsync(ServiceControllerStatus.Running, timeout, ct).ConfigureAwait(false);

          // Always stop the service again in case it took to long and the timeout code above timed out.
          serviceController.Stop();
          goto case ServiceControllerStatus.Stopped;

        // These states get no Stop call here, only the wait for Stopped.
        case ServiceControllerStatus.Stopped:
        case ServiceControllerStatus.StopPending:
        case ServiceControllerStatus.ContinuePending:
        case ServiceControllerStatus.PausePending:
        case ServiceControllerStatus.Paused:
          // we're waiting for the stop request to complete, this is usually quick.
          await WaitForServiceStatusAsync(ServiceControllerStatus.Stopped, timeout, ct).ConfigureAwait(false);
          break;
        default:
          throw new Exception("Unknown service status: " + serviceController.Status);
      }
    }

    public async Task RestartServiceAsync(CancellationToken ct = default)
    {
      // One token covers both phases, so cancelling during the stop also skips the start.
      await StopServiceAsync(ct).ConfigureAwait(false);
      await StartServiceAsync(ct).ConfigureAwait(false);
    }

    private void Dispose(bool disposing)
    {
      if (disposing) serviceController.Dispose();
    }

    private Task WaitForServiceStatusAsync(ServiceControllerStatus status, TimeSpan asyncTimeout, CancellationToken ct)
    {
      return Task.Run(() =>
      {
        // The deadline uses the local clock.
        var giveUpTime = DateTime.Now + asyncTimeout;
        // The do-while refreshes at least once, even with a zero timeout. WaitOne acts as the 100
        // ms poll delay and returns early when cancellation is signalled.
        do
        {
          // Check cancellation
          if (ct.WaitHandle.WaitOne(TimeSpan.FromMilliseconds(100))) ct.ThrowIfCancellationRequested();
          serviceController.Refresh();
        } while (serviceController.Status != status && DateTime.Now < giveUpTime);

        // timeout
        if (serviceController.Status != status) throw new System.ServiceProcess.TimeoutException();
      }, ct);
    }
  }
}
