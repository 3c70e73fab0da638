using System;
using System.IO;
using Telvonex.RadarTracker.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UpgradeTasks.Tests
{
  /// <summary>
  /// A fresh folder for the ServiceControl stand-in (SERVICE_STANDIN_DIR, inherited by the programs
  /// the tests start), where the test service can be installed under the product's service name.
  /// </summary>
  public sealed class ServiceStandIn : IDisposable
  {
    public const string ServiceName = "TELVONEX Radar Autotracking for PTZ";

    public ServiceStandIn()
    {
      Folder = Path.Combine(Path.GetTempPath(), "service-standin-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Folder);
      Environment.SetEnvironmentVariable("SERVICE_STANDIN_DIR", Folder);
      File.Delete(ServiceLog);
    }

    public string Folder { get; }

    /// <summary>Where the test service notes OnStart and OnStop.</summary>
    public static string ServiceLog => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestService.log");

    public void Install(string exe) => File.WriteAllText(Path.Combine(Folder, ServiceName + ".service"), exe + "\n");

    public void InstallTestService() => Install(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradeTasks.TestService.exe"));

    public void Dispose()
    {
      using (var serviceManager = new ServiceManager(ServiceName))
        if (serviceManager.IsRunning) serviceManager.StopServiceAsync().Wait();
      Directory.Delete(Folder, true);
    }
  }
}
