/*
 * End-to-end tests that run the whole tracking service in this process against a local radar and
 * PTZ camera on 127.0.0.1. They check what the camera does and what the service reports to a
 * client. Each test writes the parameter file and config.xml with WriteFiles, starts the service
 * and may connect a ClientCommunication. It then polls with WaitFor until the camera's position or
 * a reported state matches. DevicesFixture is shared by all tests of the class, so a test that
 * changes the radar's account, clock, analytics configuration or hidden object restores it in a
 * finally block. Parallel runs are off because every test uses the same two ports and the same
 * files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DeviceStandIn;
using MediaParserStandIn;
using Newtonsoft.Json.Linq;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.MetadataFormat;
using Telvonex.RadarTracker.ObjectAnalysis;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RadarTrackingService.Tests
{
    /// <summary>
    /// A radar and a PTZ camera stand-in on 127.0.0.1; settings.xml and config.xml are written to
    /// the service's own folder (kept aside and put back afterwards).
    /// </summary>
    public sealed class DevicesFixture : IDisposable
    {
        /// <summary>
        /// Unit writes these ports into config.xml as each device's HttpPort, so the service
        /// reaches the devices only while the two agree.
        /// </summary>
        public const int RadarPort = 18201;
        public const int CameraPort = 18202;
        /// <summary>
        /// Holds each file's content from before the tests, or null if the file did not exist, so
        /// that Dispose can restore or delete it.
        /// </summary>
        private readonly Dictionary<string, byte[]> savedFiles = new Dictionary<string, byte[]>();

        public DevicesFixture()
        {
            // The directory is created first so the files can be written even where the service
            // has never run.
            Directory.CreateDirectory(Parameters.ConfigurationDirectory);
            foreach (var file in new[] { Parameters.ParameterFile, Parameters.ConfigurationDirectory + "\\config.xml" })
            {
                // null marks a file that was absent, so Dispose deletes it instead of writing it
                // back.
                savedFiles[file] = File.Exists(file) ? File.ReadAllBytes(file) : null;
            }

            Radar = new StandInRadar(RadarPort, "RADAR000001", "STANDIN-RADAR");
            Camera = new StandInCamera(CameraPort, "PTZ0000001", "STANDIN-PTZ");
            // Both devices start once for the whole class; a test that stops the radar starts it
            // again in its finally block.
            Radar.Start();
            Camera.Start();
        }

        public StandInRadar Radar { get; }

        public StandInCamera Camera { get; }

        public void Dispose()
        {
            Radar.Stop();
            Camera.Stop();
            foreach (var saved in savedFiles)
            {
                if (saved.Value == null)
                {
                    File.Delete(saved.Key);
                }
                else
                {
                    File.WriteAllBytes(saved.Key, saved.Value);
                }
            }
        }
    }

    public class TrackingServiceTests : IClassFixture<DevicesFixture>
    {
        /// <summary>
        /// Fixed group ids tie the XML from WriteFiles to the ids that tests look up in LoadGroup
        /// and in reported states.
        /// </summary>
        private static readonly Guid TrackingGroupId = new Guid("0b6c1f0e-2a7d-4c8e-9a51-3f2d4e5a6b70");
        private static readonly Guid UnconfiguredGroupId = new Guid("9d2e4f60-1b3c-4d5e-8f70-a1b2c3d4e5f6");
        private static readonly string ConfigurationFile = Parameters.ConfigurationDirectory + "\\config.xml";
        /// <summary>
        /// Camera settings that turn on class filtering with Human as the only class; Group inserts
        /// them into the camera unit's XML.
        /// </summary>
        private const string HumansOnly = "<TrackingSettings><UseObjectClassFilters>true</UseObjectClassFilters>" +
                                          "<ObjectClassFilterSet><ObjectClassFilter>Human</ObjectClassFilter></ObjectClassFilterSet></TrackingSettings>";
        private readonly DevicesFixture devices;

        public TrackingServiceTests(DevicesFixture devices)
        {
            this.devices = devices;
        }

        [Fact]
        public void RadarObjectsTurnTheCameraTowardThem()
        {
            // A 30 s home timeout keeps the camera from going home while the test waits.
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false);
            // The camera starts level at zoom 1, so a tilt below -1 shows the service aiming at
            // the radar's objects.
            MoveCamera(0, 0, 1);
            using (StartService())
            {
                WaitFor(() => devices.Camera.Position.Tilt < -1, "the camera to be pointed");
                var camera = LoadGroup(TrackingGroupId).CameraList[0];
                // The accepted pan range comes from the radar's own objects, read from one
                // analytics document and placed on the group's map; pans up to 10 degrees beyond
                // either end still pass.
                var pans = ReadRadarObjects().Select(o => new TrackerService().CalculatePan(camera, o.ObjectPos)).ToList();
                var pan = devices.Camera.Position.Pan;
                Assert.InRange(pan, pans.Min() - 10, pans.Max() + 10);
                // A zoom above 1 shows the service also zoomed in.
                Assert.True(devices.Camera.Position.Zoom > 1);
            }
        }

        [Fact]
        public void ManualTargetIsTrackedUntilCleared()
        {
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false);
            var camera = LoadGroup(TrackingGroupId).CameraList[0];
            // South of the camera, where the radar (facing north) sees nothing.
            var target = new MapPoint(300, 900);
            // The expected pan is computed from the same camera placement the service reads from
            // config.xml.
            var targetPan = new TrackerService().CalculatePan(camera, target);
            using (StartService())
            using (var client = ConnectClient(out var states))
            {
                // The service's status coming through the hub shows that both ends are connected.
                WaitFor(() => states.Any(), "the service's status");
                // The key is the group id followed by the target's name, and the target carries a
                // one-minute TimeSpan.
                client.SetValue(TrackingGroupId + "target1", new Target(TrackingGroupId, "target1", target, TimeSpan.FromMinutes(1)));
                WaitFor(() => Math.Abs(devices.Camera.Position.Pan - targetPan) < 1, "the camera to turn to the manual target");

                // Setting the same key to null clears the target; a pan back within ±90 degrees
                // shows the camera left the southern target.
                client.SetValue(TrackingGroupId + "target1", null);
                WaitFor(() => Math.Abs(devices.Camera.Position.Pan) < 90, "the camera to turn back to the radar's objects");
            }
        }

        [Fact]
        public void CameraSetToHumansFollowsTheHumanAndNotTheVehicle()
        {
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false, cameraSettings: HumansOnly);
            // The handler may run on another thread, so the tracked ids go into a concurrent
            // queue.
            var tracked = new ConcurrentQueue<int>();
            using (StartService())
            using (var client = ConnectClient(out _))
            {
                // Single also asserts that each update lists exactly one PTZ camera.
                client.OnTrackingDataChanged += (s, e) => e.PtzCameraList.Single().TrackingObjectsIdList.ForEach(tracked.Enqueue);
                WaitFor(() => tracked.Count > 10, "the camera to track");
            }

            // The stand-in radar's object 1 is a human, object 2 a vehicle.
            Assert.Equal(new[] { 1 }, tracked.Distinct());
        }

        [Fact]
        public void ObjectLeavingTheRadarKeepsTheCameraAimedForTheGhostTimeout()
        {
            // Home comes after 1 s but ghost objects are kept for 4 s, so the camera must keep the
            // vanished human's last aim for the ghost period rather than go home after one second.
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 1, withUnconfiguredGroup: false, cameraSettings: HumansOnly, ghostObjectTimeoutMs: 4000);
            MoveCamera(0, 0, 1);
            try
            {
                using (StartService())
                {
                    WaitFor(() => devices.Camera.Position.Tilt < -1, "the camera to follow the human");
                    // The radar stops reporting object 1, the only human, which leaves nothing the
                    // camera may follow.
                    devices.Radar.HiddenObjectId = 1;
                    var left = DateTime.UtcNow;
                    // After one second the camera is taken to have settled, and it must not move
                    // during the next two.
                    Thread.Sleep(1000);
                    var aim = devices.Camera.Position;
                    Thread.Sleep(2000);
                    Assert.Equal(aim, devices.Camera.Position);

                    WaitFor(() => devices.Camera.Position == (0, 0, 1), "the camera to go home");
                    // The home move passes only if it came more than 4 s after the object
                    // vanished, the ghost timeout.
                    Assert.True(DateTime.UtcNow - left > TimeSpan.FromSeconds(4));
                }
            }
            finally
            {
                // HiddenObjectId is set back to 0 even after a failed assertion, since later tests
                // share the fixture's radar.
                devices.Radar.HiddenObjectId = 0;
            }
        }

        [Fact]
        public void RadarStreamThatDropsIsOpenedAgainAndTheCameraFollowsAgain()
        {
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false);
            MoveCamera(0, 0, 1);
            using (StartService())
            using (var client = ConnectClient(out var states))
            {
                WaitFor(() => devices.Camera.Position.Tilt < -1, "the camera to follow the objects");
                // Stopping the radar cuts its stream, and the group must then report Error with
                // the radar as NoContact.
                devices.Radar.Stop();
                try
                {
                    WaitFor(() =>
                    {
                        // Each poll calls RefreshStates, then searches every state received so
                        // far.
                        client.RefreshStates();
                        return states.Any(s => s.ControlGroupId == TrackingGroupId
                                               && s.ControlGroupStatus == ControlGroupStatus.Error
                                               && s.DeviceStates.Any(d => d.Id == "RADAR000001" && d.Status == DeviceStatus.NoContact));
                    }, "the group's error");
                }
                finally
                {
                    // The radar restarts in the finally block, so later tests have it even if the
                    // wait timed out.
                    devices.Radar.Start();
                }

                // The camera is levelled again first, so the next tilt below -1 shows the service
                // reopened the stream and aims again.
                MoveCamera(0, 0, 1);
                WaitFor(() => devices.Camera.Position.Tilt < -1, "the camera to follow the objects again");
            }
        }

        [Fact]
        public void RefreshStatesReportsEveryGroup()
        {
            // The second group is written with Configured false, serial numbers RADAR000009 and
            // PTZ0000009, and ports 18209 and 18210.
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: true);
            using (StartService())
            using (var client = ConnectClient(out var states))
            {
                WaitFor(() =>
                {
                    client.RefreshStates();
                    // The unconfigured group must report NotConfigured, while the tracking group
                    // reports Tracking with both devices Active and a FilterAreas property state.
                    return states.Any(s => s.ControlGroupId == UnconfiguredGroupId && s.ControlGroupStatus == ControlGroupStatus.NotConfigured)
                           && states.Any(s => s.ControlGroupId == TrackingGroupId
                                              && s.ControlGroupStatus == ControlGroupStatus.Tracking
                                              && s.DeviceStates.Any(d => d.Id == "RADAR000001" && d.Status == DeviceStatus.Active)
                                              && s.DeviceStates.Any(d => d.Id == "PTZ0000001" && d.Status == DeviceStatus.Active)
                                              && s.PropertyStates.Any(p => p.Id == "FilterAreas"));
                }, "both groups' states");
            }
        }

        [Fact]
        public void RadarRefusingTheServiceIsReportedAccessDenied()
        {
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false);
            // With an account set, the radar asks for credentials that config.xml does not hold,
            // so the group must report AuthenticationError with the radar AccessDenied.
            devices.Radar.Account = new NetworkCredential("root", "secret");
            try
            {
                using (StartService())
                using (var client = ConnectClient(out var states))
                {
                    WaitFor(() =>
                    {
                        client.RefreshStates();
                        return states.Any(s => s.ControlGroupId == TrackingGroupId
                                               && s.ControlGroupStatus == ControlGroupStatus.AuthenticationError
                                               && s.DeviceStates.Any(d => d.Id == "RADAR000001" && d.Status == DeviceStatus.AccessDenied));
                    }, "the group's authentication error");
                }
            }
            finally
            {
                devices.Radar.Account = null;
            }
        }

        [Fact]
        public void RemovedGroupIsReportedRemoved()
        {
            WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: true);
            using (StartService())
            using (var client = ConnectClient(out var states))
            {
                // config.xml is rewritten without the second group while the service runs, and the
                // poll asks for that group by id until it is reported Removed.
                WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false);
                WaitFor(() =>
                {
                    client.RefreshControlGroup(UnconfiguredGroupId);
                    return states.Any(s => s.ControlGroupId == UnconfiguredGroupId && s.ControlGroupStatus == ControlGroupStatus.Removed);
                }, "the removed group's state");
            }
        }

        [Fact]
        public void CameraReturnsHomeWhenNothingIsLeftToTrack()
        {
            var analyticsConfiguration = devices.Radar.AnalyticsConfiguration;
            // A changed clone is installed and the original kept, so the finally block can put it
            // back.
            var excludeAll = (JObject)analyticsConfiguration.DeepClone();
            // The single active exclude area spans -2 to 2 on both axes, and the test expects no
            // object to be left to track.
            excludeAll["profiles"][0]["filters"] = JArray.Parse("[{'type':'excludeArea','active':true,'data':[[-2,-2],[-2,2],[2,2],[2,-2]]}]");
            devices.Radar.AnalyticsConfiguration = excludeAll;
            try
            {
                WriteFiles(disablePtzControl: false, returnToHomeSeconds: 2, withUnconfiguredGroup: false);
                // The camera starts away from home, so reaching (0, 0, 1) within the 2 s timeout
                // plus the wait shows the return.
                MoveCamera(40, -20, 500);
                using (StartService())
                {
                    WaitFor(() => devices.Camera.Position == (0, 0, 1), "the camera to go home");
                }
            }
            finally
            {
                devices.Radar.AnalyticsConfiguration = analyticsConfiguration;
            }
        }

        [Fact]
        public void DisablePtzControlSendsNoCommands()
        {
            // With DisablePtzControl true the group still tracks, but the camera must stay where
            // MoveCamera put it, even three seconds after it reports Tracking and past the 2 s
            // home timeout.
            WriteFiles(disablePtzControl: true, returnToHomeSeconds: 2, withUnconfiguredGroup: false);
            MoveCamera(40, -20, 500);
            using (StartService())
            using (var client = ConnectClient(out var states))
            {
                WaitFor(() =>
                {
                    client.RefreshStates();
                    return states.Any(s => s.ControlGroupId == TrackingGroupId && s.ControlGroupStatus == ControlGroupStatus.Tracking);
                }, "the group to track");
                Thread.Sleep(3000);
                Assert.Equal((40.0, -20.0, 500.0), devices.Camera.Position);
            }
        }

        [Theory]
        [InlineData(false, ControlGroupStatus.OffSchedule)]
        [InlineData(true, ControlGroupStatus.Tracking)]
        public void ScheduleInactiveNowStopsTrackingUnlessInverted(bool inverseSchedule, ControlGroupStatus expectedStatus)
        {
            // Sunday 03:00 on the radar's clock: outside its "Office hours" schedule.
            var now = DateTime.Now;
            // On a Wednesday (DayOfWeek 3) the date moves 4 days ahead to Sunday, plus 3 hours;
            // subtracting now gives the clock offset that puts the radar there, and on a Sunday
            // (0) the target is the next Sunday, 7 days on.
            devices.Radar.ClockOffset = now.Date.AddDays(7 - (int)now.DayOfWeek).AddHours(3) - now;
            try
            {
                // The schedule element names sched-1, the radar's Office hours schedule;
                // InverseSchedule decides whether being outside it stops tracking.
                WriteFiles(disablePtzControl: false, returnToHomeSeconds: 30, withUnconfiguredGroup: false,
                    schedule: $"<UseSchedule>true</UseSchedule><InverseSchedule>{inverseSchedule.ToString().ToLowerInvariant()}</InverseSchedule><Schedule id=\"sched-1\" name=\"Office hours\" />");
                MoveCamera(40, -20, 500);
                using (StartService())
                using (var client = ConnectClient(out var states))
                {
                    WaitFor(() =>
                    {
                        client.RefreshStates();
                        return states.Any(s => s.ControlGroupId == TrackingGroupId && s.ControlGroupStatus == expectedStatus);
                    }, "the group's status " + expectedStatus);
                    Thread.Sleep(3000);
                    // With the normal schedule the camera must not move; inverted, the group
                    // tracks and moves it.
                    Assert.Equal(inverseSchedule, devices.Camera.Position != (40.0, -20.0, 500.0));
                }
            }
            finally
            {
                devices.Radar.ClockOffset = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Polls every half second and fails the test with the description after 30 s.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string what)
        {
            var giveUpTime = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < giveUpTime, "Timed out waiting for " + what);
                Thread.Sleep(500);
            }
        }

        private static ControlGroup LoadGroup(Guid id)
        {
            // The group is read back through the service's own configuration loader, so tests see
            // the same placement the service uses.
            return new TrackerConfigurationService().LoadConfigurationFromXml(ConfigurationFile).ControlGroups.Single(g => g.Id == id);
        }

        private static void MoveCamera(double pan, double tilt, int zoom)
        {
            using (var webClient = new WebClient())
            {
                // The camera is moved directly through its ptz.cgi, without the service, to set a
                // known start position.
                webClient.DownloadString($"http://127.0.0.1:{DevicesFixture.CameraPort}/telvonex-cgi/com/ptz.cgi?pan={pan}&tilt={tilt}&zoom={zoom}");
            }
        }

        /// <summary>The radar's objects on the group's map, from one document of its analytics stream.</summary>
        private static List<AnalyticsObject> ReadRadarObjects()
        {
            // Only the latest document received is kept; received releases the waiting test
            // thread.
            string document = null;
            var received = new ManualResetEventSlim();
            var parser = new RalbeRenStandIn();
            parser.OnMetaDataSample += (cookie, type, flags, start, stop, metadata) =>
            {
                document = metadata;
                received.Set();
            };
            // Asks for camera 1's polygon analytics with no video or audio.
            parser.SetAdditionalMediaSource($"axrtsphttp://127.0.0.1:{DevicesFixture.RadarPort}/telvonex-media/media.amp?camera=1&video=0&audio=0&analytics=polygon", null, null, 0, 0);
            parser.Connect(out _, out _, out _);
            parser.Start();
            // The stream gets five seconds to deliver a document and is disconnected before the
            // document is parsed.
            Assert.True(received.Wait(5000));
            parser.Disconnect();
            Assert.True(new MetadataService().TryGetMetadataEventFormat(document, out var metadata));
            // The objects are placed on the tracking group's map, with an empty scenario list.
            return new ObjectAnalyticsService().GetAnalyticsObjectsToNativeMap(metadata.Frame, LoadGroup(TrackingGroupId).Map, new List<Scenario>()).ToList();
        }

        private static ServiceRun StartService()
        {
            // Start runs OnStart, and disposing the returned object runs OnStop, so each test's
            // using block covers one service run.
            var service = new ServiceRun();
            service.Start();
            return service;
        }

        private static ClientCommunication ConnectClient(out ConcurrentQueue<StateChangedEventArgs> states)
        {
            // The handler is attached before the client is returned, and the caller gets the queue
            // through the out parameter.
            var received = new ConcurrentQueue<StateChangedEventArgs>();
            var client = new ClientCommunication();
            client.OnStateChanged += (sender, e) => received.Enqueue(e);
            states = received;
            return client;
        }

        private static void WriteFiles(bool disablePtzControl, double returnToHomeSeconds, bool withUnconfiguredGroup, string schedule = "", string cameraSettings = "", double ghostObjectTimeoutMs = 1000)
        {
            // The parameter file sets the home timeout, the ghost timeout in milliseconds and
            // DisablePtzControl; booleans are lowercased to the XML forms true and false.
            File.WriteAllText(Parameters.ParameterFile,
                "<Parameters xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<InstallationId>11111111-2222-3333-4444-555555555555</InstallationId><UsageDataCollectionEnabled>false</UsageDataCollectionEnabled>" +
                $"<ReturnToHomeTimeoutSeconds>{returnToHomeSeconds}</ReturnToHomeTimeoutSeconds><GhostObjectTimeoutMs>{ghostObjectTimeoutMs}</GhostObjectTimeoutMs>" +
                $"<DebugParameters><DisablePtzControl>{disablePtzControl.ToString().ToLowerInvariant()}</DisablePtzControl></DebugParameters></Parameters>");
            // config.xml always holds the tracking group, and the second group only when
            // withUnconfiguredGroup is true.
            File.WriteAllText(ConfigurationFile,
                "<Configuration version=\"1\"><ControlGroups>" +
                Group(TrackingGroupId, true, "RADAR000001", DevicesFixture.RadarPort, "PTZ0000001", DevicesFixture.CameraPort, schedule, cameraSettings) +
                (withUnconfiguredGroup ? Group(UnconfiguredGroupId, false, "RADAR000009", 18209, "PTZ0000009", 18210) : string.Empty) +
                "</ControlGroups></Configuration>");
        }

        private static string Group(Guid id, bool configured, string radarSerial, int radarPort, string cameraSerial, int cameraPort, string schedule = "", string cameraSettings = "")
        {
            // The camera sits at (520, 480), 6 m high, and the radar at (500, 500), 4 m high, on a
            // 1000 by 1000 map at 0.12 m per pixel.
            return $"<ControlGroup id=\"{id}\" name=\"Group {radarPort}\"><IsNativeMap>true</IsNativeMap>{schedule}" +
                   "<Map><Width>1000</Width><Height>1000</Height><Scale>0.12</Scale></Map>" +
                   "<CameraList>" + Unit("Camera", $"6a1d3c55-8f0e-4b7a-b0a2-0000000{cameraPort}", cameraSerial, cameraPort, configured, "<Location x=\"520\" y=\"480\" /><HeightOverGround>6</HeightOverGround>" +
                   "<PtzInfo><MinFieldOfView>2.5</MinFieldOfView><MaxFieldOfView>60</MaxFieldOfView><OnvifOpticalZoomLimit>1</OnvifOpticalZoomLimit></PtzInfo>" + cameraSettings) + "</CameraList>" +
                   "<RadarList>" + Unit("Radar", $"3e9b7a21-5c4d-4f6e-8a1b-0000000{radarPort}", radarSerial, radarPort, configured, "<Location x=\"500\" y=\"500\" /><HeightOverGround>4</HeightOverGround>") + "</RadarList>" +
                   "<Priority>1</Priority></ControlGroup>";
        }

        private static string Unit(string type, string id, string serialNumber, int port, bool configured, string placement)
        {
            // PtzSupport is true only for the Camera type; every unit is enabled, not in
            // maintenance, faces direction 0 and points at its device by serial number with
            // forceDigest.
            return $"<{type} id=\"{id}\" name=\"{type} {port}\" type=\"{type}\"><Enabled>true</Enabled><PtzSupport>{(type == "Camera").ToString().ToLowerInvariant()}</PtzSupport>" +
                   $"<Configured>{configured.ToString().ToLowerInvariant()}</Configured><Maintenance>false</Maintenance>{placement}<Direction>0</Direction><IsHeightKnown>true</IsHeightKnown>" +
                   "<VideoPort>1</VideoPort><RadarPort>1</RadarPort>" +
                   $"<Device id=\"{serialNumber}\"><Host>127.0.0.1</Host><VapixVersion>3</VapixVersion><HttpPort>{port}</HttpPort><SecurityOptions>forceDigest</SecurityOptions></Device></{type}>";
        }

        /// <summary>The service run in this process, as mono-service runs it: OnStart, then OnStop.</summary>
        private sealed class ServiceRun : TrackingService
        {
            public void Start()
            {
                OnStart(new string[0]);
            }

            /// <summary>
            /// OnStop runs only on a disposing call, and before the base class disposes.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    OnStop();
                }

                base.Dispose(disposing);
            }
        }
    }
}
