/*
 * Sends events, errors, exceptions and timed operations to a shared Application Insights
 * TelemetryClient, and logs each one as well. Every TrackEvent overload logs a prefixed line and
 * then goes through InternalTrackEvent, which prefixes the event name and merges the context's
 * properties with the event's own. TrackError and TrackException build extra properties from the
 * error, and TrackException always flushes and then throws. CopyMe shares the client but copies
 * the context, so properties set on a copy stay on that copy.
 */
using Telvonex.ApplicationTracking.Util;
using Telvonex.LoggerRegistryConfig;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.ApplicationTracking
{
    /// <summary>
    /// The object used to track using a TelemetryClient.
    /// </summary>
    internal class Tracker : ITracker
    {
        /// <summary>
        /// Shared with every copy made by CopyMe and with the other trackers that TrackerFactory
        /// creates.
        /// </summary>
        private TelemetryClient tc;
        private Context context;

        public Tracker(TelemetryClient telemetryClient, Context context)
        {
            tc = telemetryClient;
            // A null context is replaced by an empty one, so the field is never null for the other
            // methods.
            if (context != null)
            {
                this.context = context;
            }
            else
            {
                this.context = new Context();
            }
        }

        public bool ThrowOnError { get; set; }

        public ITracker CopyMe()
        {
            var copy = new Tracker(tc, context.CreateCopy());
            copy.ThrowOnError = this.ThrowOnError;
            // The copy keeps ThrowOnError, so it fails the same way as the original.
            return copy;
        }

        public void SetProperty(string name, string value)
        {
            this.context.SetProperty(name, value);
        }

        /// <summary>
        /// Track a name.
        /// </summary>
        /// <param name="name"></param>
        public void TrackEvent(string name)
        {
            Log.Info(LogHelper.Prefix(name, context));
            InternalTrackEvent(name, null, null);
        }

        /// <summary>
        /// Track a name and a property.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="propName"></param>
        /// <param name="propValue"></param>
        public void TrackEvent(string name, string propName, string propValue)
        {
            Log.Info(LogHelper.Prefix("{0} ({1}=\"{2}\")", context), name, propName, propValue);
            IDictionary<string, string> properties = new Dictionary<string, string>();
            // A single-entry dictionary, so the pair goes through the same merge with the context
            // properties as the dictionary overload.
            properties.Add(propName, propValue);
            InternalTrackEvent(name, properties, null);
        }

        /// <summary>
        /// Track a name and a metric value.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="metricName"></param>
        /// <param name="metricValue"></param>
        public void TrackEvent(string name, string metricName, double metricValue)
        {
            Log.Info(LogHelper.Prefix("{0} ({1}={2})", context), name, metricName, metricValue);
            IDictionary<string, double> metrics = new Dictionary<string, double>();
            metrics.Add(metricName, metricValue);
            InternalTrackEvent(name, null, metrics);
        }

        /// <summary>
        /// Track a name with properties and metrics.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="properties"></param>
        /// <param name="metrics"></param>
        public void TrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics)
        {
            // Null properties or metrics are allowed, because PropertiesAndMetricsToString skips
            // them.
            string strData = LogHelper.PropertiesAndMetricsToString(properties, metrics);

            Log.Info(LogHelper.Prefix("{0} ({1})", context), name, strData);
            InternalTrackEvent(name, properties, metrics);
        }

        /// <summary>
        /// Track an error.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ex"></param>
        /// <param name="info"></param>
        public void TrackError(string name, Exception ex = null, string info = null, params object[] infoArgs)
        {
            // An exception that is already a TrackingException is wrapped once more and thrown at
            // once, without logging or sending anything.
            if (ex is TrackingException)
            {
                throw new TrackingException(ex);
            }
            IDictionary<string, string> dict = new Dictionary<string, string>();
            // bool.ToString gives "True", so every error event carries IsError=True.
            dict.Add("IsError", true.ToString());
            string strLogMsg = null;

            if (info != null)
            {
                try
                {
                    // Example: name "Save", info "file {0}" and args ["a.txt"] give ErrorInfo
                    // "file a.txt" and the log message "Save (file a.txt)".
                    if (infoArgs.Length > 0)
                    {
                        info = string.Format(info, infoArgs);
                    }
                    dict.Add("ErrorInfo", info);
                    strLogMsg = string.Format("{0} ({1})", name, info);
                }
                catch (Exception ex2)
                {
                    // If formatting fails, ErrorInfo is dropped and the plain name is logged, so a
                    // bad format string does not stop the error from being tracked.
                    Log.Error(LogHelper.Prefix("Failed to create error info", context), ex2);
                    strLogMsg = name;
                }
            }
            else
            {
                strLogMsg = name;
            }

            if (ex != null)
            {
                dict.Add("ExceptionType", ex.GetType().ToString());
                dict.Add("ExceptionMessage", ex.Message);
                dict.Add("ExceptionStackTrace", ex.StackTrace);
                Log.Error(LogHelper.Prefix(strLogMsg, context), ex);
            }
            else
            {
                Log.Error(LogHelper.Prefix(strLogMsg, context));
            }

            // This throw comes before InternalTrackEvent, so with ThrowOnError set the error is
            // logged but never sent as an event.
            if (ThrowOnError)
            {
                if (ex == null)
                {
                    ex = new Exception(strLogMsg);
                }
                throw new TrackingException(ex);
            }

            InternalTrackEvent(name, dict, null);
        }

        /// <summary>
        /// Start measure operation
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object StartMeasureOperation(string name)
        {
            // The returned holder times the operation until StopMeasureOperation passes it back.
            return tc.StartOperation<RequestTelemetry>(LogHelper.Prefix(name, context));
        }

        /// <summary>
        /// Stop measure operation
        /// </summary>
        /// <param name="measurementContext"></param>
        public void StopMeasureOperation(object measurementContext)
        {
            IOperationHolder<RequestTelemetry> op = measurementContext as IOperationHolder<RequestTelemetry>;
            // Anything that is not an operation holder, null included, is ignored.
            if (op != null)
            {
                tc.StopOperation(op);
            }
        }

        /// <summary>
        /// Track error
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="description"></param>
        /// <param name="properties"></param>
        /// <param name="metrics"></param>
        public void TrackException(Exception ex, string description = null, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            if (ex is TrackingException)
            {
                throw new TrackingException(ex);
            }

            if (string.IsNullOrEmpty(description))
            {
                Log.Error(LogHelper.Prefix("", context), ex);
            }
            else
            {
                Log.Error(LogHelper.Prefix(description, context), ex);

                // A copy of the caller's dictionary, so the caller's stays as it was, and a
                // Description already in it is replaced.
                properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
                properties["Description"] = description;
            }

            // Flush pushes buffered telemetry out before the TrackingException below is thrown.
            // From this point on, TrackException throws in every case.
            tc.TrackException(ex, CreateProperties(context, properties), metrics);
            tc.Flush();
            throw new TrackingException(ex);
        }


        private void InternalTrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics)
        {
            // The event name gets the context prefix, and the event's properties are merged with
            // the context's. Metrics are passed through unchanged.
            tc.TrackEvent(LogHelper.Prefix(name, context), CreateProperties(context, properties), metrics);
        }

        private IDictionary<string, string> CreateProperties(Context context, IDictionary<string, string> properties)
        {
            // Example: context {Version=1.0, A=x} and event {A=y} give {Version=1.0, A=y}, and the
            // context dictionary itself is not changed.
            if (context != null && properties != null)
            {
                // A key in both takes the event's own value.
                return context.Properties.Where(p => !properties.ContainsKey(p.Key)).Concat(properties).ToDictionary(k => k.Key, v => v.Value);
            }
            else if (context == null && properties != null)
            {
                return null;
            }
            else if (context != null)
            {
                // With no event properties, the context's own dictionary is passed, not a copy.
                return context.Properties;
            }
            return properties;
        }
    }
}
