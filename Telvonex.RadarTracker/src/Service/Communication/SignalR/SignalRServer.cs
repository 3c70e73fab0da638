/*
 * Hosts the SignalR server in the same process. Start opens the OWIN host on the fixed local
 * address. A background task keeps the host alive until Stop or Dispose cancels the token, then
 * disposes it.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Owin.Hosting;

    public sealed class SignalRServer : ISignalRServer, IDisposable
    {
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public void Start()
        {
            // The host starts here, so a port in use or a denied address reaches the caller.
            var webApp = WebApp.Start<Startup>(SignalRConfig.ServerAddress);
            Task.Run(async () =>
                {
                    using (webApp)
                    {
                        // A delay of -1 waits forever. Cancellation throws out of the using block,
                        // which disposes the host and frees the port.
                        await Task.Delay(-1, cts.Token).ConfigureAwait(false);
                    }
                });
        }

        public void Stop()
        {
            cts?.Cancel();
            cts?.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (!cts.IsCancellationRequested)
            {
                cts.Cancel();
            }

            cts?.Dispose();
        }
    }
}
