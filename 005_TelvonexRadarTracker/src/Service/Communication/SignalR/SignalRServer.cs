namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Owin.Hosting;

    /// <summary>
    /// Hosts the OWIN SignalR endpoint on a background task that lives until Stop cancels it.
    /// </summary>
    public sealed class SignalRServer : ISignalRServer, IDisposable
    {
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public void Start()
        {
            Task.Run(async () =>
                {
                    using (WebApp.Start<Startup>(SignalRConfig.ServerAddress))
                    {
                        // An infinite delay keeps the WebApp alive; cancelling the token ends the
                        // delay and disposes the host through using.
                        await Task.Delay(-1, cts.Token).ConfigureAwait(false);
                    }
                }, cts.Token);
        }

        public void Stop()
        {
            // Stop disposes the token source, so the server cannot be started again on this
            // instance.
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

            cts?.Dispose();
        }
    }
}
