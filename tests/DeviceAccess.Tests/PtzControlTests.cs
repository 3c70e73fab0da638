/*
 * Drives PtzControl against the camera unit from StandInDevices. Commands complete in the
 * background, so the results are checked by polling Pan, Tilt and Zoom rather than right after
 * each call. WaitFor polls every 50 ms and returns false after about five seconds, which lets each
 * assertion message show the last value seen.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Tracking;
using Xunit;

namespace DeviceAccess.Tests
{
    public class PtzControlTests : StandInDevices
    {
        private readonly PtzControl ptz;

        public PtzControlTests()
        {
            // PtzControl continues its commands on the current synchronization context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ptz = new PtzControl(CameraUnit());
        }

        [Fact]
        public void SetPtzPosition_IsReadBackFromTheCamera()
        {
            ptz.SetPtzPosition(12.5, -10.25, 1500);

            Assert.True(WaitFor(() => ptz.Pan == 12.5), "pan " + ptz.Pan);
            Assert.Equal(-10.25, ptz.Tilt);
            Assert.Equal(1500, ptz.Zoom);
        }

        [Theory]
        [InlineData(30, 434)]
        [InlineData(1, 9999)]
        public void SetPtzPosition_TurnsFieldOfViewIntoZoomSteps(double fieldOfView, int zoom)
        {
            // With PtzInfo(2.5, 60), a 30 degree view is expected to become zoom 434, and 1
            // degree, narrower than 2.5, the top step 9999.
            ptz.SetPtzPosition(0, -5, fieldOfView, new PtzInfo(2.5, 60));

            Assert.True(WaitFor(() => ptz.Zoom == zoom), "zoom " + ptz.Zoom);
        }

        [Fact]
        public void GoHome_AndRelativeMove_MoveTheCamera()
        {
            ptz.SetPtzPosition(40, -30, 0);
            Assert.True(WaitFor(() => ptz.Pan == 40));

            ptz.GoHome();
            Assert.True(WaitFor(() => ptz.Pan == 0 && ptz.Tilt == 0));

            // A point right of the picture's centre turns the camera right.
            ptz.SetRelativePtz(960, 360, 1280, 720);
            // Pan was 0 after GoHome, so any positive value shows the turn; tilt is not checked
            // because y = 360 is the middle row of a 720-high picture.
            Assert.True(WaitFor(() => ptz.Pan > 0));
        }

        [Fact]
        public void SendPtzCommand_ReportsAFailedCommandThroughOnCommandError()
        {
            // The radar has no ptz.cgi: the command fails with 404.
            var onRadar = new PtzControl(new TrackerUnit(RadarDevice(), "1", "Radar 1", TrackerUnitType.Camera));
            var failed = new ManualResetEventSlim();
            onRadar.OnCommandError += (s, e) => failed.Set();

            // The failure arrives through OnCommandError, so the test blocks on the event for up
            // to ten seconds before reading LastCommandError.
            onRadar.SetZoom(100);

            Assert.True(failed.Wait(10000));
            Assert.Contains("404", onRadar.LastCommandError);
        }

        private static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Giving up returns false instead of throwing, so the caller's assertion reports
                // the failure with its own message.
                if (watch.ElapsedMilliseconds > 5000)
                {
                    return false;
                }

                Thread.Sleep(50);
            }

            return true;
        }
    }
}
