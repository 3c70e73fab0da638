// Stand-in for the Windows Service Control Manager: System.ServiceProcess.ServiceController of the
// framework's System.ServiceProcess, used instead of it on non-Windows builds (Mono has no SCM).
// A service is "installed" as the file "<ServiceName>.service" in the folder named by the
// environment variable SERVICE_STANDIN_DIR (default /var/lib/service-standin); its first line is
// the full path of the service's .exe (a program with a ServiceBase; no whitespace in the path).
// Start runs that .exe with Debian's mono-service, which writes its pid to "<ServiceName>.lock"
// (whitespace as '_') in the same folder while it runs; Status is StartPending while that pid
// lives until the service's OnStart has returned (mono-service then catches SIGTERM), Running
// after, and Stopped once the pid is gone; Stop sends SIGTERM to that pid, on which mono-service
// calls the service's OnStop and ends.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace System.ServiceProcess
{
  public class ServiceController : IDisposable
  {
    private ServiceControllerStatus? status;

    public ServiceController(string name)
    {
      ServiceName = name;
    }

    public string ServiceName { get; }

    /// <summary>Read once, then kept until Refresh, as the framework's ServiceController does.</summary>
    public ServiceControllerStatus Status => (status ?? (status = QueryStatus())).Value;

    private static string Folder => Environment.GetEnvironmentVariable("SERVICE_STANDIN_DIR") ?? "/var/lib/service-standin";
    private string ServiceFile => Path.Combine(Folder, ServiceName + ".service");
    // mono-service splits its arguments at whitespace, so the lock file's name has none.
    private string LockFile => Path.Combine(Folder, Regex.Replace(ServiceName, @"\s", "_") + ".lock");

    public static ServiceController[] GetServices()
    {
      if (!Directory.Exists(Folder)) return new ServiceController[0];
      return Directory.GetFiles(Folder, "*.service")
                      .Select(f => new ServiceController(Path.GetFileNameWithoutExtension(f))).ToArray();
    }

    public void Refresh()
    {
      status = null;
    }

    public void Start()
    {
      if (QueryStatus() != ServiceControllerStatus.Stopped) throw new InvalidOperationException($"Service {ServiceName} is already running.");
      var exe = File.ReadLines(ServiceFile).First().Trim();
      // A lock file left by a service that did not end through Stop would make mono-service refuse.
      File.Delete(LockFile);
      // -d: makes the .exe's folder the working and base directory, where its assemblies are found.
      Run("mono-service", $"-d:{Path.GetDirectoryName(exe)} -l:{LockFile} {exe}");
    }

    public void Stop()
    {
      if (QueryStatus() != ServiceControllerStatus.Running) throw new InvalidOperationException($"Service {ServiceName} is not running.");
      Run("kill", $"-TERM {Pid()}");
    }

    public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
    {
      var giveUpTime = DateTime.UtcNow + timeout;
      for (Refresh(); Status != desiredStatus; Refresh())
      {
        if (DateTime.UtcNow >= giveUpTime) throw new TimeoutException($"Service {ServiceName} did not reach {desiredStatus} within {timeout}.");
        Thread.Sleep(100);
      }
    }

    public void Dispose()
    {
    }

    private ServiceControllerStatus QueryStatus()
    {
      if (!File.Exists(ServiceFile)) throw new InvalidOperationException($"Service {ServiceName} was not found.");
      string[] lines;
      try
      {
        lines = File.ReadAllLines($"/proc/{Pid()}/status");
      }
      catch (IOException)
      {
        return ServiceControllerStatus.Stopped;   // no such process
      }
      var fields = lines.Select(l => l.Split(new[] { ':' }, 2)).ToDictionary(f => f[0], f => f[1].Trim());
      if (fields["State"].StartsWith("Z")) return ServiceControllerStatus.Stopped;
      // mono-service catches SIGTERM (bit 14 of SigCgt) once the service's OnStart has returned.
      var stopAccepted = (Convert.ToUInt64(fields["SigCgt"], 16) & (1UL << 14)) != 0;
      return stopAccepted ? ServiceControllerStatus.Running : ServiceControllerStatus.StartPending;
    }

    private int Pid()
    {
      return File.Exists(LockFile) && int.TryParse(File.ReadAllText(LockFile).Trim(), out var pid) ? pid : 0;
    }

    private static void Run(string fileName, string arguments)
    {
      using (var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false }))
        process.WaitForExit();
    }
  }
}
