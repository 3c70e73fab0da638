using System;
using System.Diagnostics;
using System.IO;
using Telvonex.RadarTracker.Util;
using Xunit;

namespace UpgradeTasks.Tests
{
  /// <summary>
  /// Runs UpgradeTasks.exe as the installer does, in a folder that stands for the install folder
  /// (the tray app is looked up in the working directory). Needs an X display (xvfb-run).
  /// </summary>
  public class UpgradeTasksTests : IDisposable
  {
    private readonly ServiceStandIn standIn = new ServiceStandIn();
    private string output;

    public void Dispose() => standIn.Dispose();

    private string ManagerStarted => Path.Combine(standIn.Folder, "manager-started");

    /// <summary>Puts an executable "RadarTrackingTrayApp" in the install folder that notes its start.</summary>
    private void InstallManager()
    {
      var manager = Path.Combine(standIn.Folder, "RadarTrackingTrayApp");
      File.WriteAllText(manager, $"#!/bin/sh\ntouch '{ManagerStarted}'\n");
      Process.Start("chmod", $"+x \"{manager}\"").WaitForExit();
    }

    private int RunUpgradeTasks(string arguments)
    {
      var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpgradeTasks.exe");
      var startInfo = new ProcessStartInfo(exe, arguments)
      {
        UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = standIn.Folder
      };
      // Mono writes Trace lines to standard output only when told so.
      startInfo.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
      using (var process = Process.Start(startInfo))
      {
        var read = process.StandardOutput.ReadToEndAsync();
        Assert.True(process.WaitForExit(60000), "UpgradeTasks did not exit");
        output = read.Result;
        // An exit status is one byte on Linux: -1 arrives as 255.
        return unchecked((sbyte)process.ExitCode);
      }
    }

    [Theory]
    [InlineData("", -1)]
    [InlineData("Upgrade /silent", -1)]
    [InlineData("AfterUninstall", 0)]
    [InlineData("VerifyEnvironment /silent", 0)]
    public void StepsWithoutWork_AndUnknownSteps(string arguments, int exitCode)
    {
      Assert.Equal(exitCode, RunUpgradeTasks(arguments));
    }

    [Theory]
    [InlineData("BeforeUpgrade /silent")]
    [InlineData("BeforeUninstall")]
    public void StopSteps_WithNoServiceInstalled_LogAndGoOn(string arguments)
    {
      Assert.Equal(0, RunUpgradeTasks(arguments));
      Assert.Contains("RadarTrackerInstaller: Service not installed", output);
      Assert.Contains("RadarTrackerInstaller: Manager closed", output);
    }

    [Theory]
    [InlineData("AfterInstall /silent")]
    [InlineData("AfterInstall")]
    public void AfterInstall_StartsServiceAndManager_ThenBeforeUpgradeStopsTheService(string arguments)
    {
      standIn.InstallTestService();
      InstallManager();

      Assert.Equal(0, RunUpgradeTasks(arguments));
      Assert.True(File.Exists(ManagerStarted));
      using (var serviceManager = new ServiceManager(ServiceStandIn.ServiceName))
      {
        Assert.True(serviceManager.IsRunning);

        Assert.Equal(0, RunUpgradeTasks("BeforeUpgrade /silent"));
        Assert.False(serviceManager.IsRunning);
      }
    }

    [Theory]
    [InlineData("AfterInstall /silent")]
    [InlineData("AfterInstall")]
    public void AfterInstall_WithoutManager_Fails(string arguments)
    {
      Assert.Equal(-2, RunUpgradeTasks(arguments));
      Assert.Contains("RadarTrackerInstaller: Service not installed", output);
    }
  }
}
