// Stand-in for the Windows Service Control Manager: System.ServiceProcess.ServiceControllerStatus
// of the framework's System.ServiceProcess, used instead of it on non-Windows builds.
namespace System.ServiceProcess
{
  public enum ServiceControllerStatus
  {
    Stopped = 1,
    StartPending = 2,
    StopPending = 3,
    Running = 4,
    ContinuePending = 5,
    PausePending = 6,
    Paused = 7
  }
}
