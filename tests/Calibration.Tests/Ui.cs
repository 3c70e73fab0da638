using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls.Maps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calibration.Tests
{
    /// <summary>
    /// Runs WinForms code on one STA thread kept for all tests, as the tray has one UI thread: Mono
    /// posts every WinForms synchronization context to the thread that created the first one.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> Actions = new BlockingCollection<Action>();
        private static readonly Thread Thread = StartThread();

        public static void Run(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            Actions.Add(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "UI thread did not finish");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static Thread StartThread()
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var action in Actions.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        public static void PumpUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out waiting");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(int ms)
        {
            var watch = Stopwatch.StartNew();
            PumpUntil(() => watch.ElapsedMilliseconds >= ms, ms + 1000);
        }

        /// <summary>A press and release at a point of the map surface.</summary>
        public static void ClickMap(MapWindow mapWindow, Point point, MouseButtons button = MouseButtons.Left)
        {
            var view = mapWindow.Controls.OfType<MapPanel>().Single();
            var args = new MouseEventArgs(button, 1, point.X, point.Y, 0);
            Invoke(view, "OnMouseDown", args);
            Invoke(view, "OnMouseUp", args);
        }

        public static void Invoke(Control control, string method, EventArgs args) =>
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });

        /// <summary>A blank map image of the given size in a new temporary file.</summary>
        public static string MapImage(int width, int height)
        {
            var path = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid() + ".png");
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }
    }
}
