using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Log = Telvonex.LoggerRegistryConfig.Log;

namespace Telvonex.ApplicationTracking
{
    /// <summary>
    /// Extend System.Threading.Tasks.Task for tracking.
    /// </summary>
    public static class TaskTrackingExtensions
    {
        /// <summary>
        /// Pares down the <see cref="Task"/> OnFault exception to only include the inner exception
        /// </summary>
        /// <param name="task"></param>
        /// <param name="tracker">The tracker to report the failures to</param>
        /// <param name="description">An optional description to add to the tracking report</param>
        /// <remarks>
        ///   This is particularly useful in async method calls and Task.Run where an exception would otherwise gets swallowed due to stack trace visibility.
        /// </remarks>
        public static void Track(this Task task, ITracker tracker, string description = null)
        {
            // Runs only when the task faults; successful or cancelled tasks report nothing.
            task.ContinueWith((t) =>
            {
                // Only the first inner exception of the AggregateException is reported; further
                // inner exceptions are dropped.
                var exception = t.Exception?.InnerException;
                // description is captured by the closure and reassigned here, so each task gets
                // its own prefixed text.
                description = description == null ? "Task failed" : "Task failed: " + description;

                // With ThrowOnError the fault goes to a Trace assert rather than TrackError,
                // because an exception thrown in a continuation would go unobserved.
                if (tracker.ThrowOnError)
                {
                    Log.Error(description, exception);

                    description = description + "\n\n" + exception.GetType().ToString() + ": " + exception.Message;
                    description = description + "\n\n" + exception.StackTrace.ToString();

                    Trace.Assert(false, description);
                }
                else
                {
                    tracker.TrackError(description, exception);
                }

            }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
