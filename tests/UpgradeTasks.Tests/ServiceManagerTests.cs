/*
 * Runs ServiceManager against a service installed by ServiceStandIn, whose log file records each
 * OnStart and OnStop. The log shows which calls really reached the service, beyond what IsRunning
 * reports.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Telvonex.RadarTracker.Util;
using Xunit;

namespace UpgradeTasks.Tests
{
  public class ServiceManagerTests : IDisposable
  {
    private readonly ServiceStandIn standIn = new ServiceStandIn();

    /// <summary>
    /// xUnit builds a new instance for each test, so this removes what that test installed.
    /// </summary>
    public void Dispose() => standIn.Dispose();

    [Fact]
    public async Task StartRestartStop_RunTheInstalledServiceBase()
    {
      standIn.InstallTestService();
      using (var serviceManager = new ServiceManager(ServiceStandIn.ServiceName))
      {
        Assert.True(serviceManager.IsInstalled);
        Assert.False(serviceManager.IsRunning);

        await serviceManager.StartServiceAsync();
        Assert.True(serviceManager.IsRunning);

        await serviceManager.RestartServiceAsync();
        Assert.True(serviceManager.IsRunning);

        await serviceManager.StopServiceAsync();
        Assert.False(serviceManager.IsRunning);
      }

      // Restart appears as a stop followed by a start, between the first start and the final stop.
      Assert.Equal(new[] { "OnStart", "OnStop", "OnStart", "OnStop" }, File.ReadAllLines(ServiceStandIn.ServiceLog));
    }

    [Fact]
    public async Task StopServiceAsync_OfAStoppedService_ReturnsWithoutStopping()
    {
      standIn.InstallTestService();
      using (var serviceManager = new ServiceManager(ServiceStandIn.ServiceName))
        await serviceManager.StopServiceAsync();

      // No log file means OnStop never ran, so stopping an already stopped service does nothing.
      Assert.False(File.Exists(ServiceStandIn.ServiceLog));
    }

    [Fact]
    public async Task StartServiceAsync_OfAServiceThatNeverRuns_ThrowsTheTimeoutTheTrayAppCatches()
    {
      // mono-service cannot load a missing .exe, so the service never reaches Running.
      standIn.Install(Path.Combine(standIn.Folder, "Missing.exe"));
      // The two-second limit keeps the wait for Running short before it ends in the ServiceProcess
      // TimeoutException.
      using (var serviceManager = new ServiceManager(ServiceStandIn.ServiceName, TimeSpan.FromSeconds(2)))
        await Assert.ThrowsAsync<System.ServiceProcess.TimeoutException>(() => serviceManager.StartServiceAsync());
    }
  }
}
