using System;
using System.Threading;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Service.Communication.SignalR;
using Xunit;

namespace RadarTrackingService.Tests
{
    public class ServiceCommunicationTests
    {
        /// <summary>
        /// The service's hub client may try to connect before the hub listens; once the hub is up it
        /// must still receive the tray's commands.
        /// </summary>
        [Fact]
        public void CommandsArriveWhenTheHubStartsLate()
        {
            var refreshed = new ManualResetEventSlim();
            var server = new SignalRServer();
            using (var service = new ServiceCommunication())
            {
                service.OnRefreshStates += (s, e) => refreshed.Set();
                service.RegisterListener();
                Thread.Sleep(2000);
                server.Start();
                using (var client = new ClientCommunication())
                {
                    var giveUpTime = DateTime.UtcNow.AddSeconds(20);
                    while (!refreshed.Wait(500) && DateTime.UtcNow < giveUpTime)
                    {
                        client.RefreshStates();
                    }
                }
            }

            server.Stop();
            Assert.True(refreshed.IsSet);
        }
    }
}
