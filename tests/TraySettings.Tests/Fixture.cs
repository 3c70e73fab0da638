using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Xunit;

// Log, UserSettings and the configuration folder are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TraySettings.Tests
{
    /// <summary>
    /// The configuration folder is fixed by the code (under Mono /usr/share/Telvonex Communications/...):
    /// a user's folder is moved aside for the run and put back after it. Mono's registry goes to a
    /// private folder (MONO_REGISTRY_PATH, inherited by the AdminTasks processes); the system proxy
    /// (http_proxy under Mono) is on 127.0.0.1.
    /// </summary>
    public sealed class ConfigurationFolder : IDisposable
    {
        public static readonly string Temp = Path.Combine(Path.GetTempPath(), "TraySettings.Tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Dir = new DirectoryInfo(Parameters.ConfigurationDirectory).FullName;
        public const int ProxyPort = 18610;
        private static readonly string Aside = Dir + ".TraySettings.Tests-backup";

        public ConfigurationFolder()
        {
            Directory.CreateDirectory(Temp);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temp, "registry"));
            // Whatever would go out (telemetry's upstream) goes to a listener on 127.0.0.1 instead.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ProxyPort + "/");
            Environment.SetEnvironmentVariable("no_proxy", "localhost,127.0.0.1");
            if (Directory.Exists(Dir) && !Directory.Exists(Aside)) Directory.Move(Dir, Aside);
        }

        /// <summary>An empty configuration folder and default parameters, as on a new installation.</summary>
        public static void Fresh()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            UserSettings.Parameters = new Parameters();
        }

        public void Dispose()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            if (Directory.Exists(Aside)) Directory.Move(Aside, Dir);
            Directory.Delete(Temp, true);
        }
    }

    [CollectionDefinition("configuration")]
    public sealed class ConfigurationCollection : ICollectionFixture<ConfigurationFolder>
    {
    }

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

        /// <summary>A click as the user makes it (the toggle buttons react in OnClick).</summary>
        public static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Runs <paramref name="action"/> while a pump on the same thread answers the next modal
        /// dialog whose title is <paramref name="title"/>: <paramref name="answer"/> gets the dialog.
        /// </summary>
        public static void WithDialog(string title, Action<Form> answer, Action action)
        {
            var seen = false;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            var watch = Stopwatch.StartNew();
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
                if (dialog == null && watch.ElapsedMilliseconds < 30000) return;
                timer.Stop();
                if (dialog == null) return;
                seen = true;
                answer(dialog);
            };
            timer.Start();
            action();
            timer.Dispose();
            Assert.True(seen, "no dialog \"" + title + "\"");
        }

        /// <summary>Types a full path into a file dialog's name box and presses its accept button.</summary>
        public static void SaveAs(Form dialog, string path)
        {
            var name = Descendants(dialog).OfType<ComboBox>().First(c => c.Text.EndsWith(".zip", StringComparison.Ordinal));
            name.Text = path;
            ((Button)dialog.AcceptButton).PerformClick();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
