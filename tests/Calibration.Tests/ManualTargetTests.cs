/*
 * Runs a left and a right click on the configuration window's map end to end. It writes a
 * configuration with one image-map group to a temporary file, starts the SignalR server and the
 * service-side listener, connects a tray ClientCommunication, and then, on the UI thread, builds a
 * ConfigurationUserControl, enters the group and clicks the map. The service's OnSetValue for the
 * group's target1 completes one task source for a set target and another for a cleared one. The
 * tray must report Connected before the control is given it, and the server and listener are
 * running before any click is made.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Service.Communication.SignalR;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTrackingTrayApp.ConfigurationUI;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.SidePanel;
using TestHelpers;
using Xunit;

namespace Calibration.Tests
{
    /// <summary>
    /// A click on the map of the configuration window, connected to the hub at
    /// http://localhost:55500/signalr as the tray is, reaches the service side as a manual target.
    /// </summary>
    public sealed class ManualTargetTests : IDisposable
    {
        /// <summary>
        /// Bounds each wait: for the tray to connect and for a click to reach the service.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// xUnit makes a new instance for each test, so each run writes its own file; Dispose
        /// deletes it along with the .bkp file beside it, and File.Delete does nothing when a file
        /// is missing.
        /// </summary>
        private readonly string configurationFile = Path.Combine(Path.GetTempPath(), "targets-" + Guid.NewGuid().ToString("N") + ".xml");

        [Fact]
        public void MapClickSetsTarget1AndRightClickClearsIt()
        {
            var group = new ControlGroup("Group")
            {
                IsNativeMap = false,
                Map = new Map(Ui.MapImage(200, 100)) { Width = 200, Height = 100, Scale = 0.1 }
            };
            var configuration = new TrackerConfiguration();
            configuration.ControlGroups.Add(group);
            new TrackerConfigurationService().SaveConfigurationToXml(configurationFile, configuration);

            using (var server = new SignalRServer())
            using (var service = new ServiceCommunication())
            {
                server.Start();
                var set = new TaskCompletionSource<Target>();
                var cleared = new TaskCompletionSource<Target>();
                service.OnSetValue += (s, e) =>
                {
                    if (e.Id == group.Id + "target1")
                    {
                        (e.Value != null ? set : cleared).TrySetResult(e.Value);
                    }
                };
                service.RegisterListener();

                Ui.Run(() =>
                {
                    // Points UserSettings at the configuration file written above before the tray
                    // and the control are created.
                    UserSettings.Parameters.ConfigurationFile = configurationFile;
                    var connected = new TaskCompletionSource<bool>();
                    var tray = new ClientCommunication();
                    tray.OnConnectionStateChanged += (s, e) => connected.TrySetResult(e.ConnectionState == ConnectionStates.Connected);
                    // Only the first state change counts, so if the tray first reports any state
                    // other than Connected, the test fails here.
                    Assert.True(connected.Task.Wait(Timeout) && connected.Task.Result, "tray not connected");

                    using (var form = new Form { Width = 900, Height = 600 })
                    {
                        var control = new ConfigurationUserControl();
                        form.Controls.Add(control);
                        form.Show();
                        control.UpdateClientCommunication(tray);
                        var table = (Control)Field(control, "tableLayoutPanel");
                        Ui.Raise(table.Controls.OfType<GroupControl>().Single(), "OnEnter", EventArgs.Empty);
                        var mapWindow = (MapWindow)Field(control, "mapWindow");
                        mapWindow.ClientSize = new Size(400, 400);
                        // The snapshot is thrown away; it is taken only so the map has its layout
                        // in the 400×400 client area before clicks are turned into map points.
                        mapWindow.CreateSnapshot().Dispose();

                        // The expected (100, 50) is the map's centre. It fits the 2:1 map drawn at
                        // twice its size in the 400×400 window with a 100-pixel band on top: x =
                        // 200 / 2 and y = (200 − 100) / 2.
                        var target = ClickUntilReceived(set, () => Ui.ClickMap(mapWindow, new Point(200, 200)));
                        Assert.Equal((group.Id, 100, 50), (target.ControlGroupId, target.Location.X, target.Location.Y));
                        Assert.Null(ClickUntilReceived(cleared, () => Ui.ClickMap(mapWindow, new Point(200, 200), MouseButtons.Right)));
                        // Passing null detaches the tray from the control before the form is
                        // disposed at the end of the using.
                        control.UpdateClientCommunication(null);
                    }
                });

                service.UnRegisterListener();
                server.Stop();
            }
        }

        public void Dispose()
        {
            File.Delete(configurationFile);
            File.Delete(configurationFile + ".bkp");
        }

        private static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>Clicks until the service hears of it.</summary>
        private static Target ClickUntilReceived(TaskCompletionSource<Target> received, Action click)
        {
            // Clicks at least once, then again every 300 ms while nothing has arrived, until the
            // 30-second deadline, so a click that is lost or arrives late does not fail the test
            // by itself.
            var deadline = DateTime.UtcNow + Timeout;
            do
            {
                click();
            }
            while (!received.Task.Wait(300) && DateTime.UtcNow < deadline);

            // When the deadline passes with no report, this fails with "nothing arrived" instead
            // of leaving Result to block.
            Assert.True(received.Task.IsCompleted, "nothing arrived");
            return received.Task.Result;
        }
    }
}
