// Stand-in for the Windows Service Control Manager: System.ServiceProcess.TimeoutException of the
// framework's System.ServiceProcess (a wait for a service status ran out), used instead of it on
// non-Windows builds.
namespace System.ServiceProcess
{
  public class TimeoutException : SystemException
  {
    public TimeoutException() { }
    public TimeoutException(string message) : base(message) { }
  }
}
