/*
 * Base class that gives each test in TrayUnits a running radar and PTZ camera on loopback ports,
 * and points UserSettings at a configuration file of its own. The constructor picks the ports and
 * starts both devices; Dispose stops them and deletes the configuration file and its .bkp copy.
 * Parallel test execution is disabled for the whole assembly, because every test writes the static
 * UserSettings.Parameters.
 */
using System;
using System.IO;
using System.Threading;
using DeviceStandIn;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrayUnits.Tests
{
    /// <summary>
    /// A radar and a PTZ camera stand-in on loopback ports, fresh for every test, and an empty
    /// configuration file of the test's own. Each test takes new ports, so no connection kept
    /// from an earlier test's device reaches this one's.
    /// </summary>
    public abstract class StandIns : IDisposable
    {
        /// <summary>
        /// No device is ever started on this port, which lies just below the range the constructor
        /// hands out, so connections to it fail.
        /// </summary>
        protected const int ClosedPort = 18409;
        private static int testCount;
        private readonly string configurationFile = Path.Combine(Path.GetTempPath(), "trayunits-" + Guid.NewGuid() + ".xml");

        protected StandIns()
        {
            // The counter cycles through 40 port pairs. The first test gets n = 1, so radar 18412
            // and camera 18413; the 40th gets n = 0, so 18410 and 18411. From the 41st test on,
            // the pairs are reused.
            var n = Interlocked.Increment(ref testCount) % 40;
            RadarPort = 18410 + 2 * n;
            CameraPort = RadarPort + 1;
            UserSettings.Parameters.ConfigurationFile = configurationFile;
            Radar = new StandInRadar(RadarPort, "RADAR000001", "STANDIN-RADAR");
            Camera = new StandInCamera(CameraPort, "PTZ0000001", "STANDIN-PTZ");
            Radar.Start();
            Camera.Start();
        }

        protected int RadarPort { get; }

        protected int CameraPort { get; }

        protected StandInRadar Radar { get; }

        protected StandInCamera Camera { get; }

        protected static Device DeviceAt(int port, string serialNumber) =>
            new Device("127.0.0.1", serialNumber, "STANDIN", port, 18443, SecurityFlags.ForceDigest)
            {
                VapixVersion = 3,
                VideoResolutionList = new System.Collections.Generic.List<Telvonex.RadarTracker.Video.VideoResolution>
                {
                    new Telvonex.RadarTracker.Video.VideoResolution(640, 360)
                }
            };

        /// <summary>
        /// The optional port lets a test point a camera unit at ClosedPort.
        /// </summary>
        protected TrackerUnit CameraUnit(int? port = null) =>
            new TrackerUnit(DeviceAt(port ?? CameraPort, "PTZ0000001"), "1", "PTZ 1", TrackerUnitType.Camera) { IsPtzSupported = true };

        protected TrackerUnit RadarUnit() =>
            new TrackerUnit(DeviceAt(RadarPort, "RADAR000001"), "1", "Radar 1", TrackerUnitType.Radar);

        public void Dispose()
        {
            Radar.Stop();
            Camera.Stop();
            File.Delete(configurationFile);
            File.Delete(configurationFile + ".bkp");
        }
    }
}
