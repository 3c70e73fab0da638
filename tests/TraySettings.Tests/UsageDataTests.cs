/*
 * Tests of the usage-data consent dialog and of how its answer switches telemetry through
 * ApplicationTrackingHelper.Init. The first test drives UsageDataForm on the UI thread and reads
 * UsageDataCollection after the dialog closes. The second listens on the proxy port from
 * ConfigurationFolder and checks whether a tracked event produces a request there. Both tests
 * share the "configuration" collection because they change static state: UserSettings.Parameters,
 * TrackerFactory and the active telemetry configuration.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.ApplicationInsights.Extensibility;
using Telvonex.ApplicationTracking;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTrackingTrayApp.Settings;
using TestHelpers;
using Xunit;
using static TestHelpers.Loopback;

namespace TraySettings.Tests
{
    /// <summary>The usage-data question and what the answer does to telemetry.</summary>
    [Collection("configuration")]
    public sealed class UsageDataTests
    {
        public UsageDataTests() => ConfigurationFolder.Fresh();

        [Fact]
        public void TheAnswer_IsSharing_UnlessTheToggleIsTurnedOff()
        {
            // Opens the dialog modally. While ShowDialog blocks, WithDialog runs the callback on
            // the window titled "Share Usage Data", which optionally clicks the caption's toggle
            // and then confirms with the button.
            bool Answer(bool turnOff)
            {
                var answer = false;
                Ui.Run(() =>
                {
                    using (var form = new UsageDataForm())
                    {
                        Ui.WithDialog("Share Usage Data", f =>
                        {
                            if (turnOff) Ui.Raise(Ui.Field<Control>(Ui.Field<Caption>(f, "usageDataCaption"), "toggleButton"), "OnClick", EventArgs.Empty);
                            Ui.Field<Button>(f, "button").PerformClick();
                        }, () => form.ShowDialog());
                        // The answer is read after ShowDialog returns but before the using block
                        // disposes the form.
                        answer = form.UsageDataCollection;
                    }
                });
                return answer;
            }

            Assert.True(Answer(turnOff: false));
            Assert.False(Answer(turnOff: true));
        }

        [Fact]
        public void Consent_SendsTelemetryThroughTheLocalRelay_AndItsWithdrawalStopsIt()
        {
            // The relay forwards through the system proxy: a listener on 127.0.0.1 here.
            var proxy = new TcpListener(IPAddress.Loopback, ConfigurationFolder.ProxyPort);
            proxy.Start();
            try
            {
                // Before any answer exists, Init leaves tracking off and points the channel at a
                // local relay endpoint on localhost, port 4000 to 4010 by the pattern.
                ApplicationTrackingHelper.Init(); // at start, no answer yet
                Assert.False(TrackerFactory.Enabled);
                Assert.Matches(@"^http://localhost:400(0\d|10)/$", TelemetryConfiguration.Active.TelemetryChannel.EndpointAddress);
                TrackerFactory.DeveloperMode = true; // the channel sends at once instead of every 30 s

                UserSettings.Parameters.UsageDataCollectionEnabled = true;
                ApplicationTrackingHelper.Init();
                TrackerFactory.Instance.TrackEvent("With consent");
                // The relay reaches the ingestion host through the proxy, so the first request
                // line is a CONNECT to port 443. The 30 s allows for the first connection to be
                // set up.
                Assert.StartsWith("CONNECT dc.services.visualstudio.com:443 ", FirstRequestLine(proxy, 30000));

                UserSettings.Parameters.UsageDataCollectionEnabled = false;
                ApplicationTrackingHelper.Init();
                TrackerFactory.Instance.TrackEvent("Without consent");
                // After consent is withdrawn, Init is run again and no request line may arrive
                // within 3 s.
                Assert.Null(FirstRequestLine(proxy, 3000));
            }
            finally
            {
                // Tracking is switched off again in finally, so later tests send no telemetry even
                // if an assertion failed.
                TrackerFactory.Enabled = false;
                proxy.Stop();
            }
        }
    }
}
