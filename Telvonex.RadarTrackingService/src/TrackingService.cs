/*
 * Runs as a Windows service that keeps one tracker per control group, stored by group id in a
 * dictionary. Start loads the optional parameters, sets process-wide network defaults, starts the
 * hub server and the communication listener, and then builds a tracker for each configured group.
 * Requests arriving through the communication object come in as events: one asks every tracker to
 * resend its status, one rebuilds a single group from the file, and one sends a target value to
 * the group named in a variable. Start, stop and every handler take the same lock before touching
 * the dictionary, so it is never changed while being iterated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Service.Communication.SignalR;
using Telvonex.RadarTracker.Util;

namespace Telvonex.RadarTrackingService
{
    /// <summary>
    /// The Windows service: loads settings.xml and config.xml, hosts the SignalR hub, and runs one
    /// ControlGroupTracker per control group.
    /// </summary>
    public class TrackingService : ServiceBase
    {
        private readonly ITrackerConfigurationService configurationService = new TrackerConfigurationService();
        /// <summary>
        /// A group id maps to at most one tracker. The tracker stored here is the one that receives
        /// status requests and target values for that group.
        /// </summary>
        private readonly Dictionary<Guid, ControlGroupTracker> trackers = new Dictionary<Guid, ControlGroupTracker>();
        private SignalRServer signalRServer;
        private ServiceCommunication serviceCommunication;

        public TrackingService()
        {
            ServiceName = "TELVONEX Radar Autotracking for PTZ";
        }

        protected override void OnStart(string[] args)
        {
            Log.Init("RadarTrackingService", ServiceName);
            // The parameter file is optional; if it is absent, loading is skipped and start
            // continues.
            if (File.Exists(Parameters.ParameterFile))
            {
                configurationService.LoadParametersFromXml(Parameters.ParameterFile);
            }

            ApplicationTrackingHelper.Init();
            TlsSetting.EnableTlsSetting();
            // Limits concurrent HTTP connections to four per host for the whole process.
            ServicePointManager.DefaultConnectionLimit = 4;
            // Certificate checks for every outgoing HTTPS request in the process go through this
            // callback.
            ServicePointManager.ServerCertificateValidationCallback = CertificateValidationService.Callback;

            signalRServer = new SignalRServer();
            signalRServer.Start();
            serviceCommunication = new ServiceCommunication();
            serviceCommunication.OnRefreshStates += ServiceCommunication_OnRefreshStates;
            serviceCommunication.OnRefreshGroup += ServiceCommunication_OnRefreshGroup;
            serviceCommunication.OnSetValue += ServiceCommunication_OnSetValue;
            // The handlers are subscribed before the listener is registered, so the first incoming
            // request already finds its handler.
            serviceCommunication.RegisterListener();

            // Holding the lock while the groups start makes any request that arrives now wait
            // until all trackers exist.
            lock (trackers)
            {
                foreach (var controlGroup in LoadConfiguration().ControlGroups)
                {
                    StartGroup(controlGroup);
                }
            }
        }

        protected override void OnStop()
        {
            lock (trackers)
            {
                foreach (var tracker in trackers.Values)
                {
                    tracker.Dispose();
                }

                trackers.Clear();
            }

            // Trackers are disposed before the communication object they were given is
            // unregistered and disposed.
            serviceCommunication.UnRegisterListener();
            serviceCommunication.Dispose();
            signalRServer.Stop();
        }

        private TrackerConfiguration LoadConfiguration()
        {
            var configurationFile = UserSettings.Parameters.ConfigurationFile;
            // A missing configuration file gives a new default configuration instead of an
            // exception.
            return File.Exists(configurationFile) ? configurationService.LoadConfigurationFromXml(configurationFile) : new TrackerConfiguration();
        }

        private void StartGroup(ControlGroup controlGroup)
        {
            var tracker = new ControlGroupTracker(controlGroup, serviceCommunication);
            // The indexer replaces an earlier entry with the same id without disposing it. Callers
            // must dispose the old tracker first, as the group refresh does.
            trackers[controlGroup.Id] = tracker;
            tracker.Start();
        }

        private void ServiceCommunication_OnRefreshStates(object sender, EventArgs e)
        {
            lock (trackers)
            {
                foreach (var tracker in trackers.Values)
                {
                    tracker.SendStatus(true);
                }
            }
        }

        /// <summary>
        /// The tray saves config.xml before it asks for the refresh, so the group is read anew from
        /// the file; a group no longer in it is reported Removed.
        /// </summary>
        private void ServiceCommunication_OnRefreshGroup(object sender, GroupUpdateEventArgs e)
        {
            // The file is read before taking the lock, so the disk read does not block the other
            // handlers.
            var controlGroup = LoadConfiguration().ControlGroups.FirstOrDefault(g => g.Id == e.Id);
            lock (trackers)
            {
                // An existing tracker is always disposed, even when the group is still in the
                // file, so changed settings take effect through a new tracker.
                if (trackers.TryGetValue(e.Id, out var tracker))
                {
                    tracker.Dispose();
                    trackers.Remove(e.Id);
                }

                if (controlGroup != null)
                {
                    StartGroup(controlGroup);
                }
                else
                {
                    serviceCommunication.SendStatusInfo(new StateChangedEventArgs(e.Id) { ControlGroupStatus = ControlGroupStatus.Removed, StateHasChanged = true });
                }
            }
        }

        /// <summary>
        /// The variable name is the group id followed by "target1" or "target2".
        /// </summary>
        private void ServiceCommunication_OnSetValue(object sender, SetValueHandlerEventArgs e)
        {
            // Guid.ToString() uses the 36-character hyphenated form. For a 43-character name made
            // of a group id and "target1", the first 36 characters are parsed as the id and
            // "target1" is passed on.
            var groupIdLength = Guid.Empty.ToString().Length;
            // A name no longer than a guid (no suffix) or with a prefix that does not parse is
            // ignored without a reply.
            if (e.Id.Length <= groupIdLength || !Guid.TryParse(e.Id.Substring(0, groupIdLength), out var groupId))
            {
                return;
            }

            lock (trackers)
            {
                // A valid id with no running tracker is ignored.
                if (trackers.TryGetValue(groupId, out var tracker))
                {
                    tracker.SetTarget(e.Id.Substring(groupIdLength), e.Value);
                }
            }
        }
    }
}
