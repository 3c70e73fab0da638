using Telvonex.ApplicationTracking.Util;
using Telvonex.LoggerRegistryConfig;
using System;
using System.Collections.Generic;

namespace Telvonex.ApplicationTracking
{
    /// <summary>
    /// A null tracker that does nothing but log to our internal logger.
    /// </summary>
    internal class NullTracker : ITracker
    {
        private Context context;

        /// <summary>
        /// A null context is replaced by an empty one, so the logging calls below never see a null
        /// context.
        /// </summary>
        public NullTracker(Context context = null)
        {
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
            // As in Tracker.CopyMe, the context is copied, so SetProperty on the copy leaves this
            // tracker's properties alone.
            var copy = new NullTracker(context.CreateCopy());
            copy.ThrowOnError = this.ThrowOnError;
            return copy;
        }

        public void SetProperty(string name, string value)
        {
            this.context.SetProperty(name, value);
        }

        /// <summary>
        /// Log internally.
        /// </summary>
        /// <param name="name"></param>
        public void TrackEvent(string name)
        {
            Log.Info(LogHelper.Prefix(name, context));
        }

        /// <summary>
        /// Log internally.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="propName"></param>
        /// <param name="propValue"></param>
        public void TrackEvent(string name, string propName, string propValue)
        {
            // The prefix is applied to the format string before the arguments are filled in, so a
            // prefix containing braces would be read as a format item.
            Log.Info(LogHelper.Prefix("{0} ({1}=\"{2}\")", context), name, propName, propValue);
        }

        /// <summary>
        /// Log internally.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="metricName"></param>
        /// <param name="metricValue"></param>
        public void TrackEvent(string name, string metricName, double metricValue)
        {
            Log.Info(LogHelper.Prefix("{0} ({1}={2})", context), name, metricName, metricValue);
        }

        /// <summary>
        /// Log internally.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="properties"></param>
        /// <param name="metrics"></param>
        public void TrackEvent(string name, IDictionary<string, string> properties, IDictionary<string, double> metrics)
        {
            string strData = LogHelper.PropertiesAndMetricsToString(properties, metrics);

            Log.Info(LogHelper.Prefix("{0} ({1})", context), name, strData);
        }

        /// <summary>
        /// Log internally.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ex"></param>
        /// <param name="info"></param>
        public void TrackError(string name, Exception ex = null, string info = null, params object[] infoArgs)
        {
            // A TrackingException is thrown again instead of logged, so an error raised by
            // tracking code is not reported a second time.
            if (ex is TrackingException)
            {
                throw new TrackingException(ex);
            }
            string strLogMsg = null;

            if (info != null)
            {
                // A malformed format string or argument mismatch is logged, and the bare name is
                // used instead, so reporting an error does not fail on its own text.
                try
                {
                    // infoArgs is the params array; with no extra arguments it is empty, not null,
                    // so info is used as given.
                    if (infoArgs.Length > 0)
                    {
                        info = string.Format(info, infoArgs);
                    }
                    strLogMsg = string.Format("{0} ({1})", name, info);
                }
                catch (Exception ex2)
                {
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
                Log.Error(LogHelper.Prefix(strLogMsg, context), ex);
            }
            else
            {
                Log.Error(LogHelper.Prefix(strLogMsg, context));
            }

            // With ThrowOnError set, the error becomes an exception; when no exception was passed,
            // one is built from the log message.
            if (ThrowOnError)
            {
                if (ex == null)
                {
                    ex = new Exception(strLogMsg);
                }
                throw new TrackingException(ex);
            }
        }

        /// <summary>
        /// Don't do anything.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object StartMeasureOperation(string name)
        {
            // Returns null; StopMeasureOperation accepts any value, so callers can pair the two
            // calls regardless of tracker type.
            return null;
        }

        /// <summary>
        /// Don't do anything.
        /// </summary>
        /// <param name="measurementContext"></param>
        public void StopMeasureOperation(object measurementContext)
        {
        }

        /// <summary>
        /// Log error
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
            }
            // This method always throws, even after logging, so callers must not rely on it
            // returning.
            throw new TrackingException(ex);
        }
    }
}
