using System;
using DeviceStandIn;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceAccess.Tests
{
    /// <summary>A radar and a PTZ camera stand-in on loopback ports, fresh for every test.</summary>
    public abstract class StandInDevices : IDisposable
    {
        /// <summary>
        /// Fixed loopback ports, so two tests running at once would collide; the assembly-wide
        /// switch above turns off parallel tests.
        /// </summary>
        protected const int RadarPort = 18080;
        protected const int CameraPort = 18081;

        protected StandInDevices()
        {
            // These serial numbers must stay equal to those in RadarDevice and CameraUnit.
            Radar = new StandInRadar(RadarPort, "RADAR000001", "STANDIN-RADAR");
            Camera = new StandInCamera(CameraPort, "PTZ0000001", "STANDIN-PTZ");
            Radar.Start();
            Camera.Start();
        }

        protected StandInRadar Radar { get; }

        protected StandInCamera Camera { get; }

        /// <summary>A device entry as config.xml holds it for a stand-in: own port, forceDigest.</summary>
        protected static Device DeviceAt(int port, string serialNumber) =>
            new Device("127.0.0.1", serialNumber, null, port, 18443, SecurityFlags.ForceDigest) { VapixVersion = 3 };

        protected static Device RadarDevice() => DeviceAt(RadarPort, "RADAR000001");

        protected static TrackerUnit CameraUnit() =>
            new TrackerUnit(DeviceAt(CameraPort, "PTZ0000001"), "1", "PTZ 1", TrackerUnitType.Camera);

        public void Dispose()
        {
            Radar.Stop();
            Camera.Stop();
        }
    }
}
