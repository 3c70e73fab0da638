/*
 * Drives the camera and radar calibration wizards end to end against StandInCamera and
 * StandInRadar devices on local ports, inside a UI loop run by Ui.Run. ClickMap clicks the map
 * window where it shows a point of a 1000 x 1000 image map that is 100 m across. Next presses the
 * wizard window's single action button and checks the step index it reaches. After each wizard
 * finishes, the unit's stored location, calibration points, height, pitch, roll or direction are
 * checked against values worked out again from the same inputs with TrackerService and
 * CalibrationHelper, or read back from the device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DeviceStandIn;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Video;
using Telvonex.RadarTrackingTrayApp.Calibration;
using Telvonex.RadarTrackingTrayApp.Calibration.Steps;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls;
using TestHelpers;
using Xunit;

namespace Calibration.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// The second camera test uses CameraPort + 1 and the radar another port, so no two tests
        /// bind the same port.
        /// </summary>
        private const int CameraPort = 18310;
        private const int RadarPort = 18320;

        [Fact]
        public void CameraWizardRunsEveryStepAgainstTheCamera()
        {
            // This is a process-wide static, so it also stays in force for every later test.
            System.Net.ServicePointManager.DefaultConnectionLimit = 4; // as the tray sets it at start
            var camera = new StandInCamera(CameraPort, "PTZ0000001", "STANDIN-PTZ");
            camera.Start();
            try
            {
                var unit = Unit(CameraPort, camera.SerialNumber, TrackerUnitType.Camera, new VideoResolution(1280, 720));
                var group = ImageMapGroup();
                // Holds the camera's pan, tilt and zoom as StandInCamera reports them at each tilt
                // step, so the expected height, pitch and roll can be worked out again after the
                // wizard ends.
                var aims = new List<(double Pan, double Tilt, double Zoom)>();
                bool finished = false;
                // All window work runs inside Ui.Run; the checks on the unit below it run after
                // the wizard has stored its results.
                Ui.Run(() =>
                {
                    group.CameraList.Add(unit);
                    using (var mapWindow = new MapWindow(group))
                    using (var videoPanel = new VideoPanelPtz { Size = new Size(640, 360) })
                    using (var host = new Form { ClientSize = new Size(640, 360) })
                    {
                        host.Controls.Add(videoPanel);
                        host.Show();
                        videoPanel.StartVideoStream(unit, true, false);
                        Ui.PumpUntil(() => videoPanel.IsVideo, 20000);           // the user sees the video first
                        var wizard = new CameraWizard(unit, mapWindow, videoPanel);
                        wizard.OnFinish += (s, e) => finished = true;
                        wizard.Start();
                        // The window is only reachable through a non-public property, read by
                        // WindowOf.
                        WizardWindow window = WindowOf(wizard);
                        // Waits up to 20 s for the unit to carry PTZ information before any step
                        // is driven.
                        Ui.PumpUntil(() => unit.PtzInfo != null, 20000);
                        Ui.Pump(1200); // the wizard sends the camera home first

                        // Step 0 takes the camera's map position; (500, 500) is later checked as
                        // unit.Location.
                        ClickMap(mapWindow, 500, 500);                         // camera position
                        Next(window, 1);
                        videoPanel.PtzControl.SetPtzPosition(40, -10, 0);      // the user aims at a landmark
                        Ui.Pump(300);
                        Next(window, 2);
                        // Its map distance from the camera position becomes the first calibration
                        // point's distance.
                        ClickMap(mapWindow, 600, 300);                         // the landmark on the map
                        Next(window, 3);
                        Ui.Pump(300);
                        aims.Add(camera.Position);                             // where the first tilt step reads the camera
                        Next(window, 4);
                        ClickMap(mapWindow, 700, 550);                         // a second landmark
                        Ui.Pump(300);
                        // Step 5 is the second tilt step, at which the camera's aim is read again.
                        Next(window, 5);
                        Ui.Pump(300);
                        aims.Add(camera.Position);
                        Next(window, 6);
                        // With no height entered, the action button reads Skip; pressing it leaves
                        // the height to be computed from the two points.
                        Assert.Equal("Skip", window.ActionButtonText);
                        Next(window, 7);                                       // height skipped: pitch and roll computed
                        Ui.Pump(300);                                          // the camera goes to the second landmark first
                        ClickMap(mapWindow, 400, 400);                         // a test click
                        // The Finish button is only waited for, up to 5 s, after the test click
                        // has been handled.
                        Ui.PumpUntil(() => ActionButton(window).Visible, 5000);
                        Assert.Equal("Finish", window.ActionButtonText);
                        Click(window);
                        Ui.PumpUntil(() => finished);

                        Assert.True(wizard.IsComplete);
                        // The wizard reports a single step holding two snapshots.
                        Assert.Single(wizard.CalibrationStepsInfo);
                        Assert.Equal(2, wizard.CalibrationStepsInfo[0].Snapshots.Count);
                        wizard.Dispose();
                    }
                });

                Assert.True(unit.IsConfigured);
                // ClickMap rounds up into panel pixels, so the stored location maps back to
                // exactly 500, 500.
                Assert.Equal(500, unit.Location.X);
                Assert.Equal(500, unit.Location.Y);
                Assert.Equal(2, unit.PtzCalibrationInfo.CalibrationPoints.Count);
                // Each point is the camera's aim at a landmark and the landmark's distance on the map (the
                // click lands within a pixel of it); height unknown, so estimated from both points.
                var trackerService = new TrackerService();
                var distances = unit.PtzCalibrationInfo.CalibrationPoints.Select(p => p.Distance).ToList();
                // Distances are compared to 0 decimal places; at 0.1 m per map pixel, a one-pixel
                // miss moves the distance by at most 0.1 m.
                Assert.Equal(trackerService.CalculateMapDistanceMeter(group.Map, unit, new MapPoint(600, 300)), distances[0], 0);
                Assert.Equal(trackerService.CalculateMapDistanceMeter(group.Map, unit, new MapPoint(700, 550)), distances[1], 0);
                var first = new CalibrationPoint(aims[0].Pan, aims[0].Tilt, distances[0]);
                var second = new CalibrationPoint(aims[1].Pan, aims[1].Tilt, distances[1]);
                // Height comes from the two points first, and pitch and roll are then derived from
                // that height; the unit's stored values must agree to three decimals.
                var height = CalibrationHelper.CalculateCameraHeight(first, second);
                var (pitch, roll) = CalibrationHelper.CalculateCameraPitchAndRoll(height, first, second, out _);
                Assert.Equal(height, unit.HeightOverGround, 3);
                Assert.Equal(pitch, unit.Pitch, 3);
                Assert.Equal(roll, unit.Roll, 3);
                // The last command aimed the camera at the test click.
                double pan = trackerService.CalculatePan(unit, new MapPoint(400, 400));
                Assert.Equal(pan, camera.Position.Pan, 1);
            }
            finally
            {
                // Stopped in finally so the port is freed even when an assert fails.
                camera.Stop();
            }
        }

        [Fact]
        public void AfterTheWizardEndsOnATiltStepAClickInTheVideoLeavesTheCameraAlone()
        {
            System.Net.ServicePointManager.DefaultConnectionLimit = 4; // as the tray sets it at start
            // Uses CameraPort + 1 so it does not bind the same port as the first camera test.
            var camera = new StandInCamera(CameraPort + 1, "PTZ0000001", "STANDIN-PTZ");
            camera.Start();
            try
            {
                var unit = Unit(CameraPort + 1, camera.SerialNumber, TrackerUnitType.Camera, new VideoResolution(1280, 720));
                var group = ImageMapGroup();
                group.CameraList.Add(unit);
                Ui.Run(() =>
                {
                    using (var mapWindow = new MapWindow(group))
                    using (var videoPanel = new VideoPanelPtz { Size = new Size(640, 360) })
                    {
                        // The stream is started without a host form being shown, unlike the first
                        // test.
                        videoPanel.StartVideoStream(unit, true, false);
                        using (var wizard = new CameraWizard(unit, mapWindow, videoPanel))
                        {
                            wizard.Start();
                            WizardWindow window = WindowOf(wizard);
                            Ui.PumpUntil(() => unit.PtzInfo != null, 20000);
                            Ui.Pump(1200);
                            ClickMap(mapWindow, 500, 500);
                            Next(window, 1);
                            Next(window, 2);
                            ClickMap(mapWindow, 600, 300);
                            // Reaching index 3 puts the wizard into tilt calibration before it is
                            // ended.
                            Next(window, 3);                                   // tilt calibration
                            Ui.Pump(500);
                            wizard.End();                                      // as closing its window does
                            // The aim is read after End, so any camera move caused by the video
                            // click below shows up as a difference.
                            var aim = camera.Position;
                            // Ui.Raise calls the panel's protected OnMouseUp with a left click at
                            // (320, 300) of the 640 x 360 panel.
                            Ui.Raise(videoPanel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 320, 300, 0));
                            // Gives the panel 700 ms to react before the stream stops and the
                            // camera position is compared.
                            Ui.Pump(700);
                            videoPanel.StopVideoStream(true);
                            // The whole pan, tilt and zoom tuple must be unchanged.
                            Assert.Equal(aim, camera.Position);
                        }
                    }
                });
            }
            finally
            {
                camera.Stop();
            }
        }

        [Fact]
        public void RadarWizardPlacesAndOrientsTheRadar()
        {
            // The radar starts in the "Reset" calibration state; "Calibrated" is expected at the
            // end.
            var radar = new StandInRadar(RadarPort, "RADAR000001", "STANDIN-RADAR") { CalibrationState = "Reset" };
            radar.Start();
            try
            {
                var unit = Unit(RadarPort, radar.SerialNumber, TrackerUnitType.Radar, new VideoResolution(1000, 1000));
                var group = ImageMapGroup();
                group.RadarList.Add(unit);
                bool finished = false;
                Ui.Run(() =>
                {
                    // The map window is 800 x 800, but ClickMap scales by the panel's
                    // DestRectangle, so map points keep their meaning at this size.
                    using (var mapWindow = new MapWindow(group) { ClientSize = new Size(800, 800) })
                    using (var wizard = new RadarWizard(group, unit, mapWindow))
                    {
                        wizard.OnFinish += (s, e) => finished = true;
                        wizard.Start();
                        WizardWindow window = WindowOf(wizard);
                        Assert.False(ActionButton(window).Visible);            // no radar placed yet

                        // (500, 800) lies in the lower half of the map, which decides the default
                        // direction checked below.
                        ClickMap(mapWindow, 500, 800);                         // the radar near the bottom
                        Next(window, 1);
                        // A radar needs only the placement step, so the button turns to Finish at
                        // index 1.
                        Assert.Equal("Finish", window.ActionButtonText);
                        Click(window);
                        Ui.PumpUntil(() => finished);
                        Assert.True(wizard.IsComplete);
                    }
                });

                Assert.True(unit.IsConfigured);
                Assert.Equal(500, unit.Location.X);
                Assert.Equal(800, unit.Location.Y);
                Assert.Equal(0, unit.Direction); // in the lower half the radar faces north by default
                // The radar took the position and a calibration point straight ahead of it.
                Assert.Equal("Calibrated", radar.CalibrationState);
                // 100 m matches the map: 1000 pixels at a Scale of 0.1 each, checked to within 1.
                Assert.Equal(100, radar.ImageMetricSize, 1);
            }
            finally
            {
                radar.Stop();
            }
        }

        /// <summary>A 1000 x 1000 image map of 100 m x 100 m.</summary>
        private static ControlGroup ImageMapGroup() => new ControlGroup("Group")
        {
            IsNativeMap = false,
            Map = new Map(Ui.MapImage(1000, 1000)) { Width = 1000, Height = 1000, Scale = 0.1 }
        };

        private static TrackerUnit Unit(int port, string serialNumber, TrackerUnitType type, VideoResolution resolution)
        {
            var device = new Device("127.0.0.1", serialNumber, "STANDIN", port, port, SecurityFlags.ForceDigest)
            {
                VapixVersion = 3,
                VideoResolutionList = new List<VideoResolution> { resolution }
            };
            return new TrackerUnit(device, "1", type.ToString(), type);
        }

        /// <summary>Clicks the map window where it shows the given point of the 1000 x 1000 map.</summary>
        private static void ClickMap(MapWindow mapWindow, int x, int y)
        {
            // A snapshot is drawn and thrown away before DestRectangle is read, so the rectangle
            // comes from a finished drawing of the map.
            mapWindow.CreateSnapshot().Dispose();
            Rectangle map = mapWindow.Controls.OfType<Telvonex.RadarTrackingTrayApp.Controls.Maps.MapPanel>().Single().DestRectangle;
            // Scales the map point into the panel's destination rectangle and rounds up. Example:
            // with Left 10 and Width 640, x = 333 gives 333 * 640 / 1000 = 213.12, rounded up to
            // 214, so the click lands at 224.
            Ui.ClickMap(mapWindow, new Point(map.Left + (int)Math.Ceiling(x * map.Width / 1000.0), map.Top + (int)Math.Ceiling(y * map.Height / 1000.0)));
        }

        /// <summary>
        /// GetProperty returns null if the property is missing, and GetValue on null then throws a
        /// NullReferenceException.
        /// </summary>
        private static WizardWindow WindowOf(WizardBase wizard) =>
            (WizardWindow)typeof(WizardBase).GetProperty("WizardWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);

        /// <summary>
        /// Single throws unless the panel holds exactly one Button.
        /// </summary>
        private static Button ActionButton(WizardWindow window) => window.Panel.Controls.OfType<Button>().Single();

        private static void Click(WizardWindow window)
        {
            // If the button is hidden, the failure message names the current step index and title.
            Assert.True(ActionButton(window).Visible, $"step {window.StepIndex}: {window.StepTitle}");
            ActionButton(window).PerformClick();
        }

        /// <summary>
        /// Each click is checked against the index it must reach, so a step that does not advance
        /// fails right there.
        /// </summary>
        private static void Next(WizardWindow window, int expectedStep)
        {
            Click(window);
            Assert.Equal(expectedStep, window.StepIndex);
        }
    }
}
