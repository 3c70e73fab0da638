/*
 * Formats the text that the trackers write to the log and use as event names.
 */
using System.Collections.Generic;
using System.Text;

namespace Telvonex.ApplicationTracking.Util
{
    /// <summary>
    /// Methods used by the trackers to make log output easier.
    /// </summary>
    internal class LogHelper
    {
        /// <summary>
        /// Example: prefix "App" and name "Start" give "App: Start". A null context or an empty
        /// prefix returns the name unchanged.
        /// </summary>
        internal static string Prefix(string name, Context context)
        {
            if (!string.IsNullOrEmpty(context?.Prefix))
            {
                return string.Format("{0}: {1}", context.Prefix, name);
            }
            return name;
        }

        /// <summary>
        /// Example: properties {a=1} and metrics {m=2.5} give " a="1" m=2.5 ", with a leading and a
        /// trailing space. Null dictionaries give a single space.
        /// </summary>
        internal static string PropertiesAndMetricsToString(IDictionary<string, string> properties, IDictionary<string, double> metrics)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" ");
            if (properties != null)
            {
                foreach (KeyValuePair<string, string> keyValue in properties)
                {
                    sb.AppendFormat("{0}=\"{1}\" ", keyValue.Key, keyValue.Value);
                }
            }
            if (metrics != null)
            {
                foreach (KeyValuePair<string, double> keyValue in metrics)
                {
                    sb.AppendFormat("{0}={1} ", keyValue.Key, keyValue.Value);
                }
            }

            return sb.ToString();
        }
    }
}
