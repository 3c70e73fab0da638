/*
 * UI tests for the group and camera settings dialogs and for live MJPEG video, run against the
 * radar and camera that StandIns starts on loopback ports for each test. The settings tests open a
 * form on the UI thread, change its private controls by field name and close it. They then check
 * IsDirty and what was written into the ControlGroup or into the camera's TrackingSettings. The
 * video tests let JpegStreamService and VideoSplitView pull frames from the camera and stop the
 * camera to force an error; the last test then starts a new camera on the same port to see the
 * view reconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Settings;
using Telvonex.RadarTrackingTrayApp.VideoStream;
using TestHelpers;
using Xunit;
using ObjectClassFilter = Telvonex.RadarTracker.Tracking.ObjectClassFilter;

namespace TrayUnits.Tests
{
    /// <summary>Group and camera settings dialogs, and the live video of the content panel.</summary>
    public sealed class SettingsAndVideoTests : StandIns
    {
        [Fact]
        public void GroupSettingsListTheRadarSchedulesAndAreWrittenIntoTheGroup()
        {
            // GroupSettingsForm loads the schedules from the group's radar, so the group needs a
            // radar unit.
            var group = new ControlGroup("Group");
            group.RadarList.Add(RadarUnit());
            var isDirty = false;
            Ui.Run(() =>
            {
                var form = new GroupSettingsForm(group);
                form.Show();
                var control = Ui.Field<GroupSettingsUserControl>(form, "settingsUserControl");
                var schedules = Ui.Field<ComboBox>(control, "scheduleComboBox");
                // Schedules arrive asynchronously from the radar; it offers two, and the second
                // has the id sched-2.
                Ui.PumpUntil(() => schedules.Items.Count == 2);
                Ui.Field<Caption>(control, "scheduleCaption").IsToggleOn = true;
                schedules.SelectedIndex = 1;
                Ui.Field<RadioButton>(control, "inverseSchedulingRadioButton").Checked = true;
                Ui.Field<Caption>(control, "onlyRadarAlarmCaption").IsToggleOn = true;
                // Index 3 is written into the group as Priority 4, one more than the index.
                Ui.Field<ComboBox>(control, "priorityComboBox").SelectedIndex = 3;
                // Closing the form writes the edits into the group; IsDirty is read after Close.
                form.Close();
                isDirty = form.IsDirty;
            });

            Assert.True(isDirty);
            Assert.True(group.UseSchedule);
            Assert.Equal("sched-2", group.Schedule.Id);
            Assert.True(group.InverseSchedule);
            Assert.True(group.OnlyTrackOnAlarm);
            Assert.Equal(4, group.Priority);
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(90, true)]
        public void GroupSettingsWarnWhenTheRadarClockIsOff(int offsetMinutes, bool warns)
        {
            // ClockOffset moves the radar's clock away from the local time: 90 minutes must raise
            // the warning, 0 must not.
            Radar.ClockOffset = TimeSpan.FromMinutes(offsetMinutes);
            var group = new ControlGroup("Group") { UseSchedule = true };
            group.RadarList.Add(RadarUnit());
            var shown = false;
            Ui.Run(() =>
            {
                using (var form = new GroupSettingsForm(group))
                {
                    form.Show();
                    var control = Ui.Field<GroupSettingsUserControl>(form, "settingsUserControl");
                    var error = Ui.Field<Label>(control, "errorLabel");
                    var schedules = Ui.Field<ComboBox>(control, "scheduleComboBox");
                    // When a warning is expected, the wait also covers the label appearing. The
                    // extra 500 ms afterwards gives a late warning time to show in the case where
                    // none is expected.
                    Ui.PumpUntil(() => schedules.Items.Count == 2 && (!warns || error.Visible));
                    var until = DateTime.Now.AddMilliseconds(500);
                    Ui.PumpUntil(() => DateTime.Now > until);
                    // Only a visible label whose text starts with "Warning!" counts as the
                    // warning.
                    shown = error.Visible && error.Text.StartsWith("Warning!");
                }
            });

            Assert.Equal(warns, shown);
        }

        [Fact]
        public void CameraSettingsOfferTheReportedScenariosAndAreWrittenIntoTheUnit()
        {
            // The service reports the radar's filter areas to the tray as JSON.
            var reported = new RadarAnalyticsService().LoadFilterAreaListAsync(RadarUnit().Device, CancellationToken.None).Result;
            var filterAreas = JsonConvert.SerializeObject(reported).FromJson<List<FilterArea>>();
            // Single throws unless exactly one reported area is of type Include; that area is
            // chosen as the scenario below.
            var include = filterAreas.Single(f => f.Type == FilterAreaType.Include);
            var camera = CameraUnit();
            var isDirty = false;
            Ui.Run(() =>
            {
                var form = new CameraSettingsForm(camera, filterAreas);
                form.Show();
                var control = Ui.Field<CameraSettingsUserControl>(form, "settingsUserControl");
                Ui.Field<Caption>(control, "zoomLevelCaption").IsToggleOn = true;
                Ui.Field<SliderControl>(control, "zoomLevelSlider").Value = 80;
                Ui.Field<Caption>(control, "objectSwitchingCaption").IsToggleOn = true;
                Ui.Field<SliderControl>(control, "objectSwitchingSliderControl").Value = 7;
                Ui.Field<Caption>(control, "trackScenarioCaption").IsToggleOn = true;
                var scenarios = Ui.Field<ComboBox>(control, "trackScenarioComboBox");
                // The reported areas fill the scenario combo with exactly two entries.
                Assert.Equal(2, scenarios.Items.Count);
                scenarios.SelectedItem = scenarios.Items.Cast<FilterArea>().Single(f => f.Id == include.Id);
                // Unticking vehicles leaves Human and Unidentified in the object class filter set,
                // as the assertions below expect.
                Ui.Field<CheckBox>(control, "vehicleCheckBox").Checked = false;
                Ui.Field<Caption>(control, "cameraSpeedCaption").IsToggleOn = true;
                Ui.Field<SliderControl>(control, "panSliderControl").Value = 0.5;
                form.Close();
                isDirty = form.IsDirty;
            });

            var settings = camera.TrackingSettings;
            Assert.True(isDirty);
            // The slider's 80 is read back through ZoomLevelConverter from the tracking
            // parameters; precision 0 compares whole units.
            Assert.Equal(80, ZoomLevelConverter.GetZoomFactor(settings.TrackingParameters), 0);
            Assert.True(settings.IsObjectSwitchingEnabled);
            Assert.Equal(7, settings.ObjectSwitchingDurationSeconds);
            Assert.True(settings.UseScenario);
            // Choosing one scenario in the combo sets both UseScenario and OnlyOneScenario.
            Assert.True(settings.OnlyOneScenario);
            Assert.Equal(include.Id, settings.Scenario.Id);
            Assert.True(settings.UseObjectClassFilters);
            Assert.Equal(new[] { ObjectClassFilter.Human, ObjectClassFilter.Unidentified }, settings.ObjectClassFilterSet.OrderBy(f => f).ToArray());
            Assert.Equal(0.5, camera.CameraSpeed.Pan, 2);
        }

        [Fact]
        public void CameraSettingsCountAChangeOfTheUnknownTypeAloneAsAnEdit()
        {
            var isDirty = false;
            Ui.Run(() =>
            {
                // With an empty filter area list and no other edit, only the unidentified check
                // box changes, so IsDirty must come from that change alone.
                var form = new CameraSettingsForm(CameraUnit(), new List<FilterArea>());
                form.Show();
                Ui.Field<CheckBox>(Ui.Field<CameraSettingsUserControl>(form, "settingsUserControl"), "unidentifiedCheckBox").Checked = false;
                form.Close();
                isDirty = form.IsDirty;
            });

            Assert.True(isDirty);
        }

        [Fact]
        public void JpegStreamReaderDecodesMultipartFramesAndReportsAStoppedStreamAsReconnectable()
        {
            // The URL asks for 640x360 video from camera 1, the single resolution that DeviceAt
            // gives the device.
            var service = new JpegStreamService { Url = "http://127.0.0.1:" + CameraPort + "/telvonex-cgi/mjpg/video.cgi?camera=1&resolution=640x360" };
            var frames = 0;
            VideoStreamErrorArgs error = null;
            using (var errored = new ManualResetEventSlim())
            {
                service.OnNewImage += (s, e) => Interlocked.Increment(ref frames);
                service.OnError += (s, e) => { error = e; errored.Set(); };
                service.Start();
                // Frames arrive on the service's own thread, so the counter is incremented
                // atomically and polled for up to 10 s. Two frames show that the reader moves past
                // the boundary between multipart parts.
                SpinWait.SpinUntil(() => frames >= 2, TimeSpan.FromSeconds(10));
                Assert.True(frames >= 2, "no frames");
                Assert.Equal(640, service.Image.Width);
                Assert.Equal(360, service.Image.Height);

                // Stopping the camera ends the stream, and OnError must fire within 15 s.
                Camera.Stop();
                Assert.True(errored.Wait(TimeSpan.FromSeconds(15)), "no error after the stream stopped");
                service.Stop();
            }

            // A dropped stream must not count as a configuration error, so it stays reconnectable.
            Assert.False(error.IsConfigurationError);
        }

        [Fact]
        public void GroupVideoShowsEveryCameraWithTheGlobalVideoSettingsAndReconnects()
        {
            // TargetFps is set globally before loading, and each panel must take it from
            // UserSettings.
            UserSettings.Parameters.VideoParameters.TargetFps = 4;
            Ui.Run(() =>
            {
                var view = new VideoSplitView { Dock = DockStyle.Fill };
                using (Ui.Host(view))
                {
                    // Both units, the radar included, are expected to show video.
                    view.LoadVideo(new List<TrackerUnit> { CameraUnit(), RadarUnit() });
                    Ui.PumpUntil(() => view.GetVideoPanel(0).IsVideo && view.GetVideoPanel(1).IsVideo);
                    Assert.Equal(4, view.GetVideoPanel(0).VideoParameters.TargetFps);

                    Camera.Stop();
                    Ui.PumpUntil(() => !view.GetVideoPanel(0).IsVideo);
                    // A new camera on the same port with the same serial number plays the device
                    // coming back; the view must show video from it again within 25 s.
                    var restarted = new DeviceStandIn.StandInCamera(CameraPort, "PTZ0000001", "STANDIN-PTZ");
                    restarted.Start();
                    try
                    {
                        Ui.PumpUntil(() => view.GetVideoPanel(0).IsVideo, 25000);
                    }
                    finally
                    {
                        restarted.Stop();
                        // Unload runs in finally, so the panels stop streaming even when the
                        // reconnect wait fails.
                        view.Unload();
                    }
                }
            });
        }
    }
}
