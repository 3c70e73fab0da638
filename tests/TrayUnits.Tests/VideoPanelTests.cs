using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Video;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.VideoStream;
using TestHelpers;
using Xunit;

namespace TrayUnits.Tests
{
    /// <summary>The video panels: their streams, reconnects and PTZ clicks.</summary>
    public sealed class VideoPanelTests : StandIns
    {
        [Fact]
        public void APanelLeavingTheGridBeforeItsQueuedStartRunsStartsNoStream()
        {
            Ui.Run(() =>
            {
                var view = new VideoSplitView { Dock = DockStyle.Fill };
                using (Ui.Host(view))
                {
                    var camera = CameraUnit();
                    view.LoadVideo(new List<TrackerUnit> { camera, RadarUnit() });
                    // Taken before the reload, which keeps only the camera, so this panel leaves
                    // the grid while its start is still queued.
                    var removed = view.GetVideoPanel(1);
                    view.LoadVideo(new List<TrackerUnit> { camera }); // before the first call's starts have run
                    Ui.PumpUntil(() => view.GetVideoPanel(0).IsVideo);
                    // A null field means the queued start found the panel gone and never created a
                    // stream service; the stop and unload that follow only clean up.
                    var stream = Ui.Field<IVideoStreamService>(removed, "videoStreamService");
                    removed.StopVideoStream(true);
                    view.Unload();
                    Assert.Null(stream);
                }
            });
        }

        [Fact]
        public void AFailingStreamLeavesTheShownFrameToTheUiThreadAndAResizeEndsItsReconnectWait()
        {
            Ui.Run(() =>
            {
                var panel = new VideoPanelPtz { Size = new Size(640, 300) };
                using (Ui.Host(panel))
                {
                    panel.StartVideoStream(CameraUnit(), true, false);
                    Ui.PumpUntil(() => panel.IsVideo);
                    // Kept so the test can check later that the failing restart did not dispose
                    // the frame still on screen.
                    var shown = Ui.Field<Image>(panel, "image");

                    var unreachable = CameraUnit(ClosedPort);
                    unreachable.Device.VideoResolutionList.Add(new VideoResolution(1280, 720));
                    panel.StartVideoStream(unreachable, false, false);
                    Thread.Sleep(1500);                       // the UI thread is still busy with the last frame
                    // Drawing the kept frame throws if it was disposed, so this passes only if the
                    // frame was left alive for the UI thread.
                    using (var bitmap = new Bitmap(640, 300))
                    using (var graphics = Graphics.FromImage(bitmap))
                        graphics.DrawImage(shown, 0, 0);
                    // The panel has entered its reconnect wait only once it clears the frame
                    // itself and shows the reconnect message.
                    Ui.PumpUntil(() => Ui.Field<Image>(panel, "image") == null && Ui.Field<string>(panel, "message") == "Reconnecting...");
                    Ui.Pump(200);

                    // The resize changes the wanted resolution and must cut the reconnect wait
                    // short; a time near 3000 ms means the resize blocked on that wait.
                    var watch = Stopwatch.StartNew();
                    panel.Height = 600;                       // asks for 720 lines instead of 360
                    var resize = watch.ElapsedMilliseconds;
                    panel.StopVideoStream(true);
                    Assert.True(resize < 3000, $"the resize waited {resize} ms");
                }
            });
        }

        [Fact]
        public void AClickInTheVideoTurnsTheCameraTowardThatPointWhereverThePanelSits()
        {
            Ui.Run(() =>
            {
                // The offset location checks that click coordinates are taken relative to the
                // panel, not its parent.
                var panel = new VideoPanelPtz { Location = new Point(100, 50), Size = new Size(640, 360), EnablePtzControl = true };
                using (Ui.Host(panel))
                {
                    panel.StartVideoStream(CameraUnit(), true, false);
                    Ui.PumpUntil(() => panel.IsVideo);
                    panel.CreateSnapshot().Dispose();         // lays the video out as a paint does
                    // Tilt is set and awaited first, so the click's effect on tilt can be checked
                    // against a known -10.
                    panel.PtzControl.SetPtzPosition(0, -10, 0);
                    Ui.PumpUntil(() => Camera.Position.Tilt == -10);

                    // A quarter of the width right of the centre: a quarter of the 60 degree view at zoom 0.
                    Ui.Raise(panel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 480, 180, 0));
                    Ui.PumpUntil(() => Camera.Position.Pan != 0);
                    panel.StopVideoStream(true);
                }
            });

            // 480 minus the 320 centre is 160 pixels, a quarter of 640, so pan moves 15 of the 60
            // degrees; 180 is the vertical centre of 360, so tilt stays at -10, both compared to
            // one decimal place.
            Assert.Equal(15, Camera.Position.Pan, 1);
            Assert.Equal(-10, Camera.Position.Tilt, 1);
        }
    }
}
