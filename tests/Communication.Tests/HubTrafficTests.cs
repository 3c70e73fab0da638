/*
 * Hosts SignalRServer in the test process on port 55500, with ServiceCommunication on the service
 * side and ClientCommunication as the tray. It checks commands from tray to service, and status
 * and tracking data from service to tray, including send order and the hold-back of an unchanged
 * status. It also checks that start fails on a taken port and that the tray reconnects through a
 * server restart. Each awaited event completes a TaskCompletionSource through Match only when it
 * carries the test's fresh group id. SendUntilReceived repeats a send until that source completes,
 * and StartedServer retries while the port is still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RadarTracker.MetadataFormat.Analytics;
using Telvonex.RadarTracker.ObjectAnalysis;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Service.Communication.SignalR;
using Telvonex.RadarTracker.Tracking;
using Xunit;

// Every test hosts the hub on the fixed port 55500.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telvonex.RadarTracker.Tests
{
    /// <summary>
    /// The service side (SignalRServer + ServiceCommunication) and the tray side
    /// (ClientCommunication) talking through the hub at http://localhost:55500/signalr. Events are
    /// matched by a fresh group id, so traffic of other programs on the hub is ignored.
    /// </summary>
    public class HubTrafficTests
    {
        /// <summary>
        /// Limits each event wait, the SendUntilReceived deadline and the tray's connect wait.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        [Fact]
        public void TrayCommandsRaiseTheServiceEvents()
        {
            var refreshStates = new TaskCompletionSource<bool>();
            var refreshGroup = new TaskCompletionSource<GroupUpdateEventArgs>();
            var setValue = new TaskCompletionSource<SetValueHandlerEventArgs>();
            var groupId = Guid.NewGuid();
            // A target named "target1" at map point (120, 340) that lives one minute; its SetValue
            // id is the group id text followed by "target1".
            var target = new Target(groupId, "target1", new MapPoint(120, 340), TimeSpan.FromMinutes(1));

            using (var server = StartedServer())
            using (var service = new ServiceCommunication())
            {
                // The refresh-states event carries no group id, so any such event completes it.
                service.OnRefreshStates += (s, e) => refreshStates.TrySetResult(true);
                service.OnRefreshGroup += (s, e) => Match(refreshGroup, e, e.Id == groupId);
                // Adding a Guid to a string uses Guid.ToString(), so the id matches the one the
                // tray sends below.
                service.OnSetValue += (s, e) => Match(setValue, e, e.Id == groupId + "target1");
                using (var tray = ConnectedTray())
                {
                    // Handlers are attached before listening starts, so the first matching event
                    // cannot be missed.
                    service.RegisterListener();

                    SendUntilReceived(refreshStates, tray.RefreshStates);
                    var group = SendUntilReceived(refreshGroup, () => tray.RefreshControlGroup(groupId));
                    var value = SendUntilReceived(setValue, () => tray.SetValue(groupId + "target1", target)).Value;

                    Assert.Equal(groupId, group.Id);
                    Assert.Equal(groupId, value.ControlGroupId);
                    // Comparing as a tuple checks both coordinates in one assert.
                    Assert.Equal((120, 340), (value.Location.X, value.Location.Y));
                    Assert.Equal(TimeSpan.FromMinutes(1), value.LifeSpan);
                    // The listener is removed before the server stops.
                    service.UnRegisterListener();
                }

                server.Stop();
            }
        }

        [Fact]
        public void ServiceStatusAndTrackingReachTheTrayWhole()
        {
            // Gathers every state event the tray raises; the lock guards it because events may
            // arrive on another thread than the asserts.
            var states = new List<StateChangedEventArgs>();
            var changed = new TaskCompletionSource<StateChangedEventArgs>();
            var tracking = new TaskCompletionSource<TrackingDataEventArgs>();
            // Completes on the "burst-19" status, the last one the loop below sends.
            var lastOfBurst = new TaskCompletionSource<StateChangedEventArgs>();
            var groupId = Guid.NewGuid();
            // A second group id, whose status has StateHasChanged unset and must never reach the
            // tray.
            var heldBack = Guid.NewGuid();
            // A status with Tracking, one device "radar-1" and one modified property "FilterAreas"
            // holding a JSON text.
            var status = new StateChangedEventArgs(groupId) { ControlGroupStatus = ControlGroupStatus.Tracking, StateHasChanged = true };
            status.DeviceStates.Add(new DeviceState("radar-1", DeviceStatus.Active));
            status.PropertyStates.Add(new PropertyStateEventArgs("FilterAreas", "[{\"Id\":1}]", PropertyStateType.Modified, groupId));
            // A camera aimed at pan 12.5, tilt -3 that tracks object 7.
            var camera = new PtzCamera(new TrackerUnit { Name = "camera-1" })
            {
                PtzState = new PtzState { Pan = 12.5, Tilt = -3 },
                TrackingObjectsIdList = { 7 },
            };
            // Tracking data with that camera and one excluded human object 7 at (210, 330), in
            // include zone 2 and scenario (4, 7).
            var data = new TrackingDataEventArgs(groupId)
            {
                PtzCameraList = new List<PtzCamera> { camera },
                AnalyticsObjectList = new List<AnalyticsObject>
                {
                    new AnalyticsObject(7, 210, 330, true, ClassificationType.Human, new List<int> { 2 }, new List<Scenario> { new Scenario(4, 7) }),
                },
            };

            using (var server = StartedServer())
            using (var service = new ServiceCommunication())
            {
                using (var tray = ConnectedTray())
                {
                    service.RegisterListener();
                    tray.OnStateChanged += (s, e) =>
                    {
                        lock (states)
                        {
                            states.Add(e);
                        }

                        Match(changed, e, e.ControlGroupId == groupId);
                        // && calls Single only for this test's group, whose statuses each carry
                        // exactly one device state.
                        Match(lastOfBurst, e, e.ControlGroupId == groupId && e.DeviceStates.Single().Id == "burst-19");
                    };
                    tray.OnTrackingDataChanged += (s, e) => Match(tracking, e, e.ControlGroupId == groupId);

                    var state = SendUntilReceived(changed, () => service.SendStatusInfo(status));
                    // An unchanged status within two seconds of the last send is held back.
                    service.SendStatusInfo(new StateChangedEventArgs(heldBack));
                    var track = SendUntilReceived(tracking, () => service.SendTrackingData(data));
                    // Statuses sent one right after another arrive in that order.
                    for (var i = 1; i < 20; i++)
                    {
                        service.SendStatusInfo(new StateChangedEventArgs(groupId) { StateHasChanged = true, DeviceStates = { new DeviceState("burst-" + i, DeviceStatus.Active) } });
                    }

                    Assert.True(lastOfBurst.Task.Wait(Timeout), "the last status did not arrive");

                    Assert.Equal(ControlGroupStatus.Tracking, state.ControlGroupStatus);
                    Assert.Equal(("radar-1", DeviceStatus.Active), (state.DeviceStates.Single().Id, state.DeviceStates.Single().Status));
                    var property = state.PropertyStates.Single();
                    // Value is cast to string to compare the JSON text unchanged.
                    Assert.Equal(("FilterAreas", "[{\"Id\":1}]", PropertyStateType.Modified, groupId), (property.Id, (string)property.Value, property.Type, property.GroupId));
                    lock (states)
                    {
                        // By the time burst-19 arrived, the held-back status must not have come
                        // through.
                        Assert.DoesNotContain(states, s => s.ControlGroupId == heldBack);
                        // The burst ids must arrive exactly as 1 to 19 in order; SingleOrDefault
                        // gives null for events without a device state, and the filter drops
                        // those.
                        Assert.Equal(Enumerable.Range(1, 19).Select(i => "burst-" + i), states.Select(s => s.DeviceStates.SingleOrDefault()?.Id).Where(id => id?.StartsWith("burst-") == true));
                    }

                    var ptz = track.PtzCameraList.Single();
                    // Checks that the camera and analytics object arrive whole.
                    Assert.Equal(("camera-1", 12.5, -3.0), (ptz.TrackerUnit.Name, ptz.PtzState.Pan, ptz.PtzState.Tilt));
                    Assert.Equal(new[] { 7 }, ptz.TrackingObjectsIdList);
                    var tracked = track.AnalyticsObjectList.Single();
                    Assert.Equal((7, 210, 330, true, ClassificationType.Human), (tracked.ObjectId, tracked.ObjectPos.X, tracked.ObjectPos.Y, tracked.IsExcluded, tracked.Type));
                    Assert.Equal(new[] { 2 }, tracked.IncludeZoneIdList);
                    Assert.Equal((4, 7), (tracked.IncludeCrosslineList.Single().ScenarioId, tracked.IncludeCrosslineList.Single().ObjectId));
                    service.UnRegisterListener();
                }

                server.Stop();
            }
        }

        [Fact]
        public void ServerStartFailsWhileThePortIsTaken()
        {
            // Holds 55500 on the loopback address with a plain TcpListener.
            var port = new TcpListener(IPAddress.Loopback, 55500);
            port.Start();
            try
            {
                using (var server = new SignalRServer())
                {
                    // ThrowsAny accepts any exception type.
                    Assert.ThrowsAny<Exception>(() => server.Start());
                }
            }
            finally
            {
                // The port is released in finally so later tests can start the hub.
                port.Stop();
            }
        }

        [Fact]
        public void TrayFollowsTheHubThroughAServerRestart()
        {
            var disconnected = new TaskCompletionSource<bool>();
            var reconnected = new TaskCompletionSource<bool>();
            var status = new TaskCompletionSource<StateChangedEventArgs>();
            var groupId = Guid.NewGuid();

            // Not in a using block because it is stopped, disposed and replaced in the middle of
            // the test.
            var server = StartedServer();
            using (var tray = ConnectedTray())
            {
                // Connected goes to reconnected and any other state to disconnected; ConnectedTray
                // has already seen the first connect, so a Connected here is the reconnection.
                tray.OnConnectionStateChanged += (s, e) =>
                    (e.ConnectionState == ConnectionStates.Connected ? reconnected : disconnected).TrySetResult(true);
                tray.OnStateChanged += (s, e) => Match(status, e, e.ControlGroupId == groupId);

                server.Stop();
                server.Dispose();
                // The client keeps reconnecting for the hub's disconnect timeout (30 s) first.
                WaitFor(disconnected, TimeSpan.FromSeconds(45));
                Assert.False(reconnected.Task.IsCompleted);

                // The variable is reused for the new server, which this using block disposes.
                using (server = StartedServer())
                using (var service = new ServiceCommunication())
                {
                    // The tray must reconnect to the new server on its own.
                    WaitFor(reconnected, Timeout);
                    service.RegisterListener();
                    SendUntilReceived(status, () => service.SendStatusInfo(new StateChangedEventArgs(groupId) { StateHasChanged = true }));
                    service.UnRegisterListener();
                    server.Stop();
                }
            }
        }

        /// <summary>
        /// TrySetResult keeps the first matching value and ignores later ones, so repeated sends
        /// and duplicate events never throw.
        /// </summary>
        private static void Match<T>(TaskCompletionSource<T> received, T value, bool matches)
        {
            if (matches)
            {
                received.TrySetResult(value);
            }
        }

        /// <summary>
        /// Sends until the peer's connection is up and the first copy arrives.
        /// </summary>
        private static T SendUntilReceived<T>(TaskCompletionSource<T> received, Action send)
        {
            // Each pass sends once and waits up to 300 ms, so within the 30 s deadline about 100
            // sends can be made.
            var deadline = DateTime.UtcNow + Timeout;
            do
            {
                send();
            }
            while (!received.Task.Wait(300) && DateTime.UtcNow < deadline);

            // Fails if the deadline passed with nothing received; otherwise Result returns at
            // once.
            Assert.True(received.Task.IsCompleted, "nothing arrived");
            return received.Task.Result;
        }

        private static void WaitFor(TaskCompletionSource<bool> state, TimeSpan timeout) =>
            Assert.True(state.Task.Wait(timeout), "connection state not reached");

        /// <summary>
        /// A started hub. The test before may have stopped its own a moment ago: its host lets the
        /// port go on a pool thread after Stop returns, so a start that finds the port still held
        /// is tried again.
        /// </summary>
        private static SignalRServer StartedServer()
        {
            // Up to 50 attempts 100 ms apart, about 5 s. The 50th HttpListenerException, or any
            // other exception, propagates.
            var server = new SignalRServer();
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    server.Start();
                    return server;
                }
                catch (HttpListenerException) when (attempt < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// A tray connected to the hub, which also shows that the server listens.
        /// </summary>
        private static ClientCommunication ConnectedTray()
        {
            // The tray is never told to connect here; the test only waits for it to report
            // Connected, for up to 30 s.
            var connected = new TaskCompletionSource<bool>();
            var tray = new ClientCommunication();
            tray.OnConnectionStateChanged += (s, e) => Match(connected, true, e.ConnectionState == ConnectionStates.Connected);
            WaitFor(connected, Timeout);
            return tray;
        }
    }
}
