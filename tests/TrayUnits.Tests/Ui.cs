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
    /// <summary>
    /// Runs WinForms code on one STA thread with a message pump, as the tray does. One thread
    /// serves every test: Mono's WindowsFormsSynchronizationContext posts to the thread that
    /// first used it.
    /// </summary>
    internal static class Ui
    {
        private static readonly Lazy<Control> UiThread = new Lazy<Control>(() =>
        {
            Control marshal = null;
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    marshal = new Control();
                    marshal.CreateControl();
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }

            return marshal;
        });

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                UiThread.Value.BeginInvoke((Action)(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }));
                Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "UI thread did not finish");
            }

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
    /// configuration file of the test's own. Each test takes new ports, so no connection kept
    /// from an earlier test's device reaches this one's.
    /// </summary>
    public abstract class StandIns : IDisposable
    {
        protected const int ClosedPort = 18409;
        private static int testCount;
        private readonly string configurationFile = Path.Combine(Path.GetTempPath(), "trayunits-" + Guid.NewGuid() + ".xml");

        protected StandIns()
        {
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
