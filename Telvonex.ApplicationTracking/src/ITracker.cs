/*
 * Defines the tracking operations that callers reach through TrackerFactory.Instance: events with
 * optional properties and metrics, errors, exceptions, timed operations and properties added to
 * every later event.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace Telvonex.ApplicationTracking
{
    /// <summary>
    /// Interface for tracking events.
    /// </summary>
    public interface ITracker
    {
        /// <summary>
        /// When set, TrackError throws a TrackingException after logging.
        /// </summary>
        bool ThrowOnError { get; set; }

        /// <summary>
        /// The copy starts with its own copy of the original's properties.
        /// </summary>
        ITracker CopyMe();

        void SetProperty(string name, string value);

        void TrackEvent(string name);

        void TrackEvent(string name, string propName, string propValue);

        void TrackEvent(string name, string metricName, double metricValue);

        void TrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics);

        void TrackError(string name, Exception ex = null, string info = null, params object[] infoArgs);

        /// <summary>
        /// The returned object is meant to be handed back to StopMeasureOperation on the same
        /// tracker, and it may be null.
        /// </summary>
        object StartMeasureOperation(string name);

        void StopMeasureOperation(object measurementContext);

        void TrackException(Exception ex, string description = null, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null);
    }
}
