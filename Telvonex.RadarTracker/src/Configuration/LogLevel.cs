using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.Configuration
{
    /// <summary>
    /// Defines log level according to NLog standard.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Legacy code")]
    public enum LogLevel
    {
        /// <summary>
        /// Do not log anything.
        /// </summary>
        None = 0,
        /// <summary>
        /// Log error. 
        /// </summary>
        Error,
        /// <summary>
        /// Log info and warnings.
        /// </summary>
        Info,
        /// <summary>
        /// Log debug information.
        /// </summary>
        Debug,
        /// <summary>
        /// Log trace information (debug verbose)
        /// </summary>
        Trace
    }
}
