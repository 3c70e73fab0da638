/*
 * Checks that MainForm reports the service as NotInstalled, both when it first sets up service
 * control and on each timer poll. The constructor points SERVICE_STANDIN_DIR at a fresh empty
 * folder. Dispose restores the previous value and deletes the folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp;
using TestHelpers;
using Xunit;

namespace RadarTrackingTrayApp.Tests
{
    /// <summary>The service state the tray icon shows, against an empty Service Control Manager stand-in folder of the test's own.</summary>
    public sealed class TrayIconTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "trayicon-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The variable's earlier value, put back in Dispose.
        /// </summary>
        private readonly string standInFolder = Environment.GetEnvironmentVariable("SERVICE_STANDIN_DIR");

        public TrayIconTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("SERVICE_STANDIN_DIR", folder);
        }

        [Fact]
        public void AServiceThatIsNotInstalledIsShownAsNotInstalledWhenTheWindowOpensAndWhenPolled()
        {
            Ui.Run(() =>
            {
                using (var form = new MainForm())
                {
                    // The timer is stopped so that only the test's explicit calls poll the
                    // service.
                    Ui.Field<Timer>(form, "serviceConnectionMonitorTimer").Stop();
                    // InitServiceControl is non-public, so it is called by reflection.
                    typeof(MainForm).GetMethod("InitServiceControl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                    Assert.Equal("NotInstalled", Ui.Field<object>(form, "lastServerState").ToString());

                    Ui.Handle(form, "ServiceConnectionMonitorTimer_Tick", EventArgs.Empty);
                    Assert.Equal("NotInstalled", Ui.Field<object>(form, "lastServerState").ToString());
                }
            });
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SERVICE_STANDIN_DIR", standInFolder);
            Directory.Delete(folder, true);
        }
    }
}
