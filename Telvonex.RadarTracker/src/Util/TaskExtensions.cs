/*
 * Fire-and-forget error logging for tasks: the continuation runs only when the task faults, and it
 * logs the first inner exception.
 */
using System.Threading.Tasks;

namespace Telvonex.RadarTracker.Util
{
    public static class TaskExtensions
    {
        public static void LogError(this Task task)
        {
            task.ContinueWith(a =>
            {
                // Reading Exception also marks the fault as observed.
                var exception = a.Exception?.InnerException;
                if (exception != null)
                {
                    LoggerRegistryConfig.Log.Error("Task error", exception);
                }
            },
            TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
