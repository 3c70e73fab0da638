using System;
using System.Net;
using System.Net.Sockets;
using Microsoft.ApplicationInsights.Extensibility;
using Telvonex.ApplicationTracking;
using Xunit;
using static TestHelpers.Loopback;

namespace Components.Tests
{
    public class ApplicationTrackingTests
    {
        [Fact]
        public void Event_GoesThroughTheRelayToTheWebProxy_OnlyWhenEnabled()
        {
            // The web proxy handed to Init (the system proxy in the product) is a listener on 127.0.0.1;
            // the relay forwards the channel's POSTs through it, so an event shows up there as a CONNECT.
            var proxy = new TcpListener(IPAddress.Loopback, 18500);
            proxy.Start();
            try
            {
                TrackerFactory.Init("00000000-0000-0000-0000-000000000000", "Test", "user", null, new WebProxy("http://127.0.0.1:18500/"));
                TrackerFactory.DeveloperMode = true; // the channel sends at once instead of every 30 s
                Assert.Matches(@"^http://localhost:400(0\d|10)/$", TelemetryConfiguration.Active.TelemetryChannel.EndpointAddress);

                TrackerFactory.Enabled = false;
                TrackerFactory.Instance.TrackEvent("Disabled event");
                Assert.Null(FirstRequestLine(proxy, 3000));

                TrackerFactory.Enabled = true;
                TrackerFactory.Instance.TrackEvent("Enabled event");
                Assert.StartsWith("CONNECT dc.services.visualstudio.com:443 ", FirstRequestLine(proxy, 30000));
            }
            finally
            {
                TrackerFactory.Enabled = false;
                proxy.Stop();
            }
        }
    }
}
