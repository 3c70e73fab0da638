using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrayUnits.Tests
{
    /// <summary>Runs WinForms code on its own STA thread with a message pump, as the tray does.</summary>
    internal static class Ui
    {
        public static void Run(Action action)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                try { action(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(120)), "UI thread did not finish");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static void PumpUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out waiting");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>A private field of a control, as the designer code names it.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null) return (T)field.GetValue(owner);
            }

            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public static void Raise(Control control, string method, EventArgs args) =>
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });

        public static Form Host(Control control)
        {
            var form = new Form { Width = 700, Height = 500 };
            form.Controls.Add(control);
            form.Show();
            return form;
        }
    }

    /// <summary>
    /// A radar and a PTZ camera stand-in on loopback ports, fresh for every test, and an empty
    /// configuration file of the test's own.
    /// </summary>
    public abstract class StandIns : IDisposable
    {
        protected const int RadarPort = 18401;
        protected const int CameraPort = 18402;
        protected const int ClosedPort = 18409;
        private readonly string configurationFile = Path.Combine(Path.GetTempPath(), "trayunits-" + Guid.NewGuid() + ".xml");

        protected StandIns()
        {
            UserSettings.Parameters.ConfigurationFile = configurationFile;
            Radar = new StandInRadar(RadarPort, "RADAR000001", "STANDIN-RADAR");
            Camera = new StandInCamera(CameraPort, "PTZ0000001", "STANDIN-PTZ");
            Radar.Start();
            Camera.Start();
        }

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

        protected static TrackerUnit CameraUnit(int port = CameraPort) =>
            new TrackerUnit(DeviceAt(port, "PTZ0000001"), "1", "PTZ 1", TrackerUnitType.Camera) { IsPtzSupported = true };

        protected static TrackerUnit RadarUnit() =>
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
