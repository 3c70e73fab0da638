using System;
using System.IO;
using System.ServiceProcess;

namespace UpgradeTasks.TestService
{
  /// <summary>
  /// A service that does nothing but note OnStart and OnStop in TestService.log beside itself.
  /// </summary>
  internal class TestService : ServiceBase
  {
    private static void Note(string text) =>
      File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestService.log"), text + Environment.NewLine);

    protected override void OnStart(string[] args) => Note("OnStart");

    protected override void OnStop() => Note("OnStop");

    private static void Main() => Run(new TestService());
  }
}
