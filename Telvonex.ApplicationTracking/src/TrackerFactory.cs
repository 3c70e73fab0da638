/*
 * Holds the process-wide tracker and the single TelemetryClient behind it. Until Init runs,
 * Instance returns a NullTracker that only logs. The first Init creates the client, can route its
 * channel through a local TelemetryProxy, and registers a process-exit handler. Later calls must
 * use the same key and user ID, and they replace the tracker with one that uses their own prefix
 * and assembly. On process exit the tracker reverts to a NullTracker, the client is flushed and
 * the proxy is stopped.
 */
using Telvonex.LoggerRegistryConfig;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using System;
using System.Net;
using System.Reflection;
using System.Threading;

namespace Telvonex.ApplicationTracking
{
    public class TrackerFactory
    {
        private static object initLock = new object();
        private static TelemetryClient telemetryClient;
        private static TelemetryProxy telemetryProxy;
        private static ITracker tracker = new NullTracker();

        /// <summary>
        /// Enabled/disable application tracking.
        /// 
        /// This is enabled by default.
        /// </summary>
        public static bool Enabled
        {
            get
            {
                // Reads and writes the active configuration's DisableTelemetry flag, inverted, so
                // the setting acts on the process-wide configuration.
                return !TelemetryConfiguration.Active.DisableTelemetry;
            }
            set
            {
                TelemetryConfiguration.Active.DisableTelemetry = !value;
                Log.Info("Telemetry was {0}", value ? "enabled" : "disabled");
            }
        }

        /// <summary>
        /// Enable developer mode (data won't be cached to disk and will be send without delay)
        /// </summary>
        public static bool? DeveloperMode
        {
            get
            {
                return TelemetryConfiguration.Active.TelemetryChannel.DeveloperMode;
            }
            set
            {
                TelemetryConfiguration.Active.TelemetryChannel.DeveloperMode = value;
            }
        }

        /// <summary>
        /// Initialize tracking.
        /// 
        /// Call once before accessing <see cref="Instance"/>. Will throw an exception if it is called multiple times using different keys and/or user IDs in same process.
        /// </summary>
        /// <param name="instrumentationKey"></param>
        /// <param name="prefix"></param>
        public static void Init(string instrumentationKey, string prefix = null, string userId = null, Assembly assemblyInfo = null, IWebProxy webProxy = null)
        {
            lock (initLock)
            {
                if (telemetryClient == null)
                {
                    // The proxy is started before the client is created. If setup fails, the
                    // failure is only logged and the channel endpoint is left unchanged.
                    if (webProxy != null)
                    {
                        SetupWebProxy(webProxy);
                    }

                    telemetryClient = new TelemetryClient();
                    telemetryClient.InstrumentationKey = instrumentationKey;
                    
                    // A fresh session ID is made only on the first Init, so every tracker created
                    // later in the process shares this session.
                    telemetryClient.Context.Session.Id = Guid.NewGuid().ToString();
                    telemetryClient.Context.Device.OperatingSystem = Environment.OSVersion.ToString();

                    if (userId != null)
                    {
                        telemetryClient.Context.User.Id = userId;
                        telemetryClient.Context.Cloud.RoleInstance = userId;
                    }

                    AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;

                    Log.Debug("Created new TelemetryClient");
                }
                else
                {
                    if (instrumentationKey != telemetryClient.InstrumentationKey)
                    {
                        throw new Exception("Using multiple instrumentation keys in same process is not supported");
                    }

                    // A null userId skips this check, so later callers may leave it out.
                    if (userId != null && userId != telemetryClient.Context.User.Id)
                    {
                        throw new Exception("Using multiple user IDs in same process is not supported");
                    }
                }
                // Example: a second Init with prefix "Sync" makes Instance return a new tracker
                // whose event names start with "Sync: ", while the client and session stay the
                // same.
                tracker = new Tracker(telemetryClient, new Context(prefix, assemblyInfo));
                Log.Debug("Created new Tracker ("+ prefix + ")");
            }
        }

        private static void SetupWebProxy(IWebProxy webProxy)
        {
            try
            {
                telemetryProxy = new TelemetryProxy();
                telemetryProxy.WebProxy = webProxy;
                telemetryProxy.Start();
                // Points the channel at the local listener, which forwards each post through the
                // given web proxy.
                TelemetryConfiguration.Active.TelemetryChannel.EndpointAddress = telemetryProxy.EndPoint;
            }
            catch (Exception ex)
            {
                Log.Error("Failed to setup web proxy", ex);
            }

        }

        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            // Swapping in a NullTracker first means that any tracking through Instance after this
            // point only logs and no longer reaches the client being shut down.
            tracker = new NullTracker();

            if (telemetryClient != null)
            {
                Log.Debug("Flushing telemetry data");

                telemetryClient.Flush();
                // The one-second pause gives the channel time to finish sending before the proxy
                // is stopped and the process ends.
                Thread.Sleep(1000);
                telemetryClient = null;
            }

            if (telemetryProxy != null)
            {
                telemetryProxy.Stop();
                telemetryProxy = null;
            }
        }

        /// <summary>
        /// Returns the tracker.
        /// 
        /// Will only return a tracker after <see cref="Init"/> has been called. Otherwise it will return a <see cref="NullTracker"/>.
        /// </summary>
        public static ITracker Instance
        {
            // Returns whatever tracker is current, so a caller that holds an earlier result keeps
            // that tracker after a later Init or after exit.
            get { return tracker; }
        }
    }
}
