using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using JaldeZa;
using Newtonsoft.Json;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.MetadataFormat;
using Telvonex.RadarTracker.MetadataFormat.Analytics;
using Telvonex.RadarTracker.MetadataFormat.Events;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.ObjectAnalysis;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Tracking;
using ObjectClassFilter = Telvonex.RadarTracker.Tracking.ObjectClassFilter;

namespace Telvonex.RadarTrackingService
{
    /// <summary>
    /// Runs one control group: the radar's analytics stream places objects on the group's map, and
    /// each PTZ camera, kept up to date by its status stream, is pointed at them.
    /// </summary>
    internal sealed class ControlGroupTracker : IDisposable
    {
        /// <summary>
        /// A camera shared between groups belongs to the group that tracked with it last until that
        /// lease runs out; a group of higher priority (lower number) takes it over at once.
        /// </summary>
        private static readonly Dictionary<string, GroupDeviceState> CameraOwners = new Dictionary<string, GroupDeviceState>();

        /// <summary>A stream that failed or ended is opened again after this wait, as the tray's video is.</summary>
        private const int WaitRetryTimerInSeconds = 10;

        private readonly ControlGroup controlGroup;
        private readonly IServiceCommunication serviceCommunication;
        private readonly ITrackerConfigurationService configurationService = new TrackerConfigurationService();
        private readonly ITrackerUnitService trackerUnitService = new TrackerUnitService();
        private readonly IDeviceService deviceService = new DeviceService();
        private readonly IMetadataService metadataService = new MetadataService();
        private readonly IRadarAnalyticsService radarAnalyticsService = new RadarAnalyticsService();
        private readonly IObjectAnalyticsService objectAnalyticsService = new ObjectAnalyticsService();
        private readonly IPtzStateService ptzStateService = new PtzStateService();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly List<RalbeRen> mediaParsers = new List<RalbeRen>();
        private readonly List<TrackingCamera> cameras = new List<TrackingCamera>();
        private readonly Dictionary<string, Target> targets = new Dictionary<string, Target>();
        private readonly Dictionary<string, DeviceStatus> deviceStatuses = new Dictionary<string, DeviceStatus>();
        private List<AnalyticsObject> trackedObjects = new List<AnalyticsObject>();
        private TrackerUnit radar;
        private IList<FilterArea> filterAreas;
        private ControlGroupStatus status;
        private bool onSchedule = true;

        public ControlGroupTracker(ControlGroup controlGroup, IServiceCommunication serviceCommunication)
        {
            this.controlGroup = controlGroup;
            this.serviceCommunication = serviceCommunication;
        }

        private static TimeSpan ReturnToHomeTimeout => TimeSpan.FromSeconds(UserSettings.Parameters.ReturnToHomeTimeoutSeconds);

        public void Start()
        {
            foreach (var unit in controlGroup.RadarList.Concat(controlGroup.CameraList))
            {
                deviceStatuses[unit.Device.SerialNumber] = !unit.Enabled ? DeviceStatus.Disabled
                    : unit.IsMaintenance ? DeviceStatus.Maintenance
                    : !unit.IsConfigured ? DeviceStatus.NotConfigured
                    : DeviceStatus.Idle;
            }

            if (!configurationService.IsControlGroupConfigured(controlGroup))
            {
                status = ControlGroupStatus.NotConfigured;
                SendStatus(true);
                return;
            }

            status = ControlGroupStatus.Starting;
            radar = controlGroup.RadarList.First();
            radarAnalyticsService.LoadFilterAreaListAsync(radar.Device, cts.Token).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    Log.Error("Loading filter areas failed", task.Exception?.InnerException);
                    if (task.Exception?.InnerException is AuthorizationException)
                    {
                        SetDeviceStatus(radar, DeviceStatus.AccessDenied);
                    }

                    return;
                }

                filterAreas = task.Result;
                SendStatus(true);
            }, TaskContinuationOptions.NotOnCanceled);

            OpenStream(radar, trackerUnitService.GetAnalyticsUrl(radar, controlGroup.UseSchedule), OnRadarMetadata);
            foreach (var unit in controlGroup.CameraList.Where(c => c.Enabled && c.IsConfigured && !c.IsMaintenance && c.IsPtzSupported))
            {
                var camera = new TrackingCamera(unit);
                cameras.Add(camera);
                OpenStream(unit, trackerUnitService.GetPtzStatusUrl(unit), metadata => OnPtzMetadata(camera, metadata));
            }

            SendStatus(true);
        }

        public void SetTarget(string name, Target target)
        {
            lock (targets)
            {
                if (target == null)
                {
                    targets.Remove(name);
                }
                else
                {
                    targets[name] = target;
                }
            }
        }

        public void SendStatus(bool stateHasChanged)
        {
            var state = new StateChangedEventArgs(controlGroup.Id) { ControlGroupStatus = status, StateHasChanged = stateHasChanged };

            // The tray redraws the map on every FilterAreas it gets, so they go out with changes only.
            if (stateHasChanged && filterAreas != null)
            {
                state.PropertyStates.Add(new PropertyStateEventArgs("FilterAreas", JsonConvert.SerializeObject(filterAreas), PropertyStateType.Modified, controlGroup.Id));
            }

            // Read and sent under one lock: the streams' threads report at once when a device goes
            // away, and the last report sent must hold the latest statuses.
            lock (deviceStatuses)
            {
                state.DeviceStates.AddRange(deviceStatuses.Select(d => new DeviceState(d.Key, d.Value)));

                // While a device refuses the service's credentials, or cannot be reached, the group
                // is in error, whatever its tracking does.
                if (deviceStatuses.ContainsValue(DeviceStatus.AccessDenied))
                {
                    state.ControlGroupStatus = ControlGroupStatus.AuthenticationError;
                }
                else if (deviceStatuses.ContainsValue(DeviceStatus.NoContact))
                {
                    state.ControlGroupStatus = ControlGroupStatus.Error;
                }

                serviceCommunication.SendStatusInfo(state);
            }
        }

        public void Dispose()
        {
            cts.Cancel();
            lock (mediaParsers)
            {
                foreach (var mediaParser in mediaParsers)
                {
                    mediaParser.Stop();
                    mediaParser.Disconnect();
                }
            }

            lock (CameraOwners)
            {
                foreach (var owner in CameraOwners.Where(o => o.Value.GroupId == controlGroup.Id).ToList())
                {
                    owner.Value.Dispose();
                    CameraOwners.Remove(owner.Key);
                }
            }
        }

        private void OpenStream(TrackerUnit unit, Uri url, Action<string> onMetadata)
        {
#if MEDIAPARSER_STANDIN
            RalbeRen mediaParser = new MediaParserStandIn.RalbeRenStandIn();
#else
            RalbeRen mediaParser = new RalbeRenClass();
#endif
            mediaParser.OnMetaDataSample += (cookieId, sampleType, sampleFlags, startTime, stopTime, metadata) =>
            {
                try
                {
                    onMetadata(metadata);
                }
                catch (Exception e)
                {
                    Log.Error("Metadata from " + url + " failed", e);
                }
            };
            mediaParser.OnError += errorCode =>
            {
                Log.Warn("Stream " + url + " failed: " + (AMP_ERROR)errorCode);
                LoseContact(unit);
                RetryStream(mediaParser, unit, url);
            };
            lock (mediaParsers)
            {
                mediaParsers.Add(mediaParser);
            }

            StartStream(mediaParser, unit, url);
        }

        private void StartStream(RalbeRen mediaParser, TrackerUnit unit, Uri url)
        {
            var credential = deviceService.GetCredentials(unit.Device).GetCredential(trackerUnitService.GetDeviceAddress(unit), "Digest");
            try
            {
                mediaParser.SetAdditionalMediaSource(url.AbsoluteUri, credential.UserName, credential.Password, 0, 0);
                mediaParser.Connect(out _, out _, out _);
                mediaParser.Start();
            }
            catch (Exception e)
            {
                Log.Error("Opening " + url + " failed", e);
                if ((e as COMException)?.ErrorCode == (int)AMP_ERROR.AMP_E_ACCESSDENIED)
                {
                    SetDeviceStatus(unit, DeviceStatus.AccessDenied);
                }
                else
                {
                    LoseContact(unit);
                }

                RetryStream(mediaParser, unit, url);
            }
        }

        /// <summary>
        /// Opens the stream again after the wait, until the tracker is disposed; the metadata that
        /// then flows makes the unit active again.
        /// </summary>
        private void RetryStream(RalbeRen mediaParser, TrackerUnit unit, Uri url)
        {
            Task.Delay(TimeSpan.FromSeconds(WaitRetryTimerInSeconds), cts.Token).ContinueWith(task =>
            {
                lock (mediaParsers)
                {
                    if (cts.IsCancellationRequested)
                    {
                        return;
                    }

                    mediaParser.Stop();
                    mediaParser.Disconnect();
                    StartStream(mediaParser, unit, url);
                }
            }, TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>
        /// A camera without contact has no known position, so it is not tracked with until its
        /// status stream gives one again.
        /// </summary>
        private void LoseContact(TrackerUnit unit)
        {
            foreach (var camera in cameras.Where(c => c.PtzCamera.TrackerUnit == unit))
            {
                camera.PtzCamera.PtzState = null;
            }

            SetDeviceStatus(unit, DeviceStatus.NoContact);
        }

        private void OnPtzMetadata(TrackingCamera camera, string metadata)
        {
            if (!metadataService.TryGetMetadataEventFormat(metadata, out var metadataEvent) || metadataEvent.PtzMessage == null)
            {
                return;
            }

            var ptzInfo = camera.PtzCamera.TrackerUnit.PtzInfo;
            camera.PtzCamera.PtzState = ptzStateService.UpdateFieldOfView(ptzStateService.UpdatePtzState(camera.PtzCamera.PtzState, metadataEvent.PtzMessage), ptzInfo);
        }

        private void OnRadarMetadata(string metadata)
        {
            // PtzControl continues its commands on the current synchronization context, which the
            // parser's thread lacks.
            if (SynchronizationContext.Current == null)
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            }

            if (!metadataService.TryGetMetadataEventFormat(metadata, out var metadataEvent))
            {
                return;
            }

            SetDeviceStatus(radar, DeviceStatus.Active);
            if (metadataEvent.MessageType == MetadataMessageType.EventMessage)
            {
                UpdateSchedule(metadataEvent.EventMessage);
                return;
            }

            if (metadataEvent.MessageType != MetadataMessageType.AnalyticsMessage)
            {
                return;
            }

            var noScenarios = new List<Scenario>();
            var analyticsObjects = (controlGroup.IsNativeMap
                ? objectAnalyticsService.GetAnalyticsObjectsToNativeMap(metadataEvent.Frame, controlGroup.Map, noScenarios, filterAreas)
                : objectAnalyticsService.GetAnalyticsObjectsToCustomMap(metadataEvent.Frame, radar, controlGroup.Map, noScenarios, filterAreas)).ToList();

            // Manual targets, while they live, are tracked instead of the radar's objects.
            var objectsToTrack = GetManualTargetObjects();
            var isManual = objectsToTrack.Any();
            if (!isManual)
            {
                objectsToTrack = analyticsObjects.Where(o => !o.IsExcluded && (!controlGroup.OnlyTrackOnAlarm || o.IncludeZoneIdList.Any())).ToList();
                objectsToTrack.AddRange(GetGhostObjects(analyticsObjects));
            }

            if (!onSchedule)
            {
                objectsToTrack.Clear();
            }

            var alreadyTrackedObjects = new List<int>();
            foreach (var camera in cameras)
            {
                var trackingSettings = camera.PtzCamera.TrackerUnit.TrackingSettings;
                Track(camera, isManual ? objectsToTrack : objectsToTrack.Where(o => FollowsClass(trackingSettings, o.Type)).ToList(), alreadyTrackedObjects);
            }

            trackedObjects = isManual ? new List<AnalyticsObject>() : objectsToTrack.Where(o => o.IsGhost || alreadyTrackedObjects.Contains(o.ObjectId)).ToList();

            SetStatus(!onSchedule ? ControlGroupStatus.OffSchedule
                : alreadyTrackedObjects.Any() ? ControlGroupStatus.Tracking
                : ControlGroupStatus.Idle);
            serviceCommunication.SendTrackingData(new TrackingDataEventArgs(controlGroup.Id)
            {
                PtzCameraList = cameras.Select(c => c.PtzCamera).ToList(),
                AnalyticsObjectList = analyticsObjects.Union(objectsToTrack).ToList()
            });
            SendStatus(false);
        }

        private void Track(TrackingCamera camera, List<AnalyticsObject> objectsToTrack, List<int> alreadyTrackedObjects)
        {
            var unit = camera.PtzCamera.TrackerUnit;
            var ptzState = camera.PtzCamera.PtzState;
            if (ptzState == null)
            {
                // No position from the camera yet.
                return;
            }

            if (objectsToTrack.Any() && !TakeOwnership(unit))
            {
                camera.PtzCamera.TrackingObjectsIdList.Clear();
                SetDeviceStatus(unit, DeviceStatus.Passive);
                return;
            }

            var trackingParameters = unit.TrackingSettings?.TrackingParameters ?? UserSettings.Parameters.TrackingParameters;
            var trackedObjects = objectAnalyticsService.UpdateTrackingCamera(controlGroup.Map, objectsToTrack, camera.PtzCamera,
                ptzState, alreadyTrackedObjects, trackingParameters, unit.PtzInfo.MaxFieldOfView);
            if (trackedObjects != null)
            {
                alreadyTrackedObjects.AddRange(trackedObjects);
                camera.LastTrackingTime = DateTime.Now;
                camera.IsHome = false;
                SetDeviceStatus(unit, DeviceStatus.Active);
                if (!UserSettings.Parameters.DebugParameters.DisablePtzControl)
                {
                    camera.PtzControl.SetPtzPosition(camera.PtzCamera.TargetPan, camera.PtzCamera.TargetTilt, camera.PtzCamera.TargetFov, unit.PtzInfo);
                }

                return;
            }

            SetDeviceStatus(unit, DeviceStatus.Idle);
            if (!camera.IsHome && DateTime.Now - camera.LastTrackingTime > ReturnToHomeTimeout && !IsOwnedByOtherGroup(unit))
            {
                camera.IsHome = true;
                if (!UserSettings.Parameters.DebugParameters.DisablePtzControl)
                {
                    camera.PtzControl.GoHome();
                }
            }
        }

        /// <summary>
        /// A camera with object class filters follows only the classes it is set to: a human, a
        /// vehicle, or anything else as unidentified.
        /// </summary>
        private static bool FollowsClass(TrackingSettings trackingSettings, ClassificationType type)
        {
            var objectClass = type == ClassificationType.Human ? ObjectClassFilter.Human
                : type == ClassificationType.Vehicle ? ObjectClassFilter.Vehicle
                : ObjectClassFilter.Unidentified;
            return trackingSettings == null || !trackingSettings.UseObjectClassFilters || trackingSettings.ObjectClassFilterSet.Contains(objectClass);
        }

        /// <summary>
        /// An object the group tracked that is missing from the radar's frame stays, as a ghost at
        /// its last place, until the ghost object timeout has passed.
        /// </summary>
        private List<AnalyticsObject> GetGhostObjects(List<AnalyticsObject> frameObjects)
        {
            var ghosts = trackedObjects.Where(t => frameObjects.All(o => o.ObjectId != t.ObjectId)).ToList();
            foreach (var ghost in ghosts.Where(g => !g.IsGhost))
            {
                ghost.IsGhost = true;
            }

            return ghosts.Where(g => g.GetTimeWithGhostTimerRemoved().TotalMilliseconds <= UserSettings.Parameters.GhostObjectTimeoutMs).ToList();
        }

        private List<AnalyticsObject> GetManualTargetObjects()
        {
            lock (targets)
            {
                foreach (var name in targets.Where(t => t.Value.HasExpired).Select(t => t.Key).ToList())
                {
                    targets.Remove(name);
                }

                return targets.Values.Select(t => new AnalyticsObject(t.Id, t.Location, ClassificationType.Other)).ToList();
            }
        }

        /// <summary>
        /// A schedule's event names the schedule in its source and tells in its data whether it is
        /// active.
        /// </summary>
        private void UpdateSchedule(EventMessage eventMessage)
        {
            if (controlGroup.Schedule != null
                && eventMessage.Source.TryGetValue("id", out var id) && id == controlGroup.Schedule.Id
                && eventMessage.Data.TryGetValue("active", out var active))
            {
                onSchedule = (active == "1") != controlGroup.InverseSchedule;
            }
        }

        private bool TakeOwnership(TrackerUnit unit)
        {
            lock (CameraOwners)
            {
                CameraOwners.TryGetValue(unit.Device.SerialNumber, out var owner);
                if (owner != null && owner.GroupId != controlGroup.Id && !owner.HasLeaseTimeExpired && owner.GroupPriority <= controlGroup.Priority)
                {
                    return false;
                }

                if (owner?.GroupId != controlGroup.Id)
                {
                    owner?.Dispose();
                    owner = new GroupDeviceState(controlGroup.Id, ReturnToHomeTimeout, ReturnToHomeTimeout, controlGroup.Priority);
                    CameraOwners[unit.Device.SerialNumber] = owner;
                }

                owner.ExtendLeaseTime();
                return true;
            }
        }

        private bool IsOwnedByOtherGroup(TrackerUnit unit)
        {
            lock (CameraOwners)
            {
                return CameraOwners.TryGetValue(unit.Device.SerialNumber, out var owner) && owner.GroupId != controlGroup.Id && !owner.HasLeaseTimeExpired;
            }
        }

        private void SetStatus(ControlGroupStatus newStatus)
        {
            if (status == newStatus)
            {
                return;
            }

            status = newStatus;
            SendStatus(true);
        }

        private void SetDeviceStatus(TrackerUnit unit, DeviceStatus deviceStatus)
        {
            lock (deviceStatuses)
            {
                if (deviceStatuses[unit.Device.SerialNumber] == deviceStatus)
                {
                    return;
                }

                deviceStatuses[unit.Device.SerialNumber] = deviceStatus;
            }

            SendStatus(true);
        }

        private sealed class TrackingCamera
        {
            public TrackingCamera(TrackerUnit unit)
            {
                PtzCamera = new PtzCamera(unit);
                PtzControl = new PtzControl(unit);
                LastTrackingTime = DateTime.Now;
            }

            public PtzCamera PtzCamera { get; }

            public IPtzControl PtzControl { get; }

            public DateTime LastTrackingTime { get; set; }

            public bool IsHome { get; set; }
        }
    }
}
