// Stand-in for the Owin HttpListener self-host (Microsoft.Owin.Host.HttpListener): takes requests
// on the url given to WebApp.Start and hands each to the endpoint mapped at its path.
namespace Microsoft.AspNet.SignalR.Hosting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    internal sealed class HttpHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, HubEndpoint> endpoints;

        public HttpHost(string url, Dictionary<string, HubEndpoint> endpoints)
        {
            this.endpoints = endpoints;
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Task.Run(ListenAsync);
        }

        public void Dispose()
        {
            listener.Close();
            foreach (var endpoint in endpoints.Values)
            {
                endpoint.Dispose();
            }
        }

        private async Task ListenAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }

                Task.Run(() => HandleAsync(context));
            }
        }

        private async Task HandleAsync(HttpListenerContext context)
        {
            try
            {
                var path = context.Request.Url.AbsolutePath;
                // Only paths below a mapped path match in this stub, so a request for exactly
                // "/signalr" gets 404, whereas Owin's Map also matches the mapped path itself;
                // both compare without regard to case.
                var mapped = endpoints.FirstOrDefault(e => path.StartsWith(e.Key + "/", StringComparison.OrdinalIgnoreCase));
                if (mapped.Value == null)
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }

                await mapped.Value.ProcessRequestAsync(context, path.Substring(mapped.Key.Length + 1)).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // The client went away or the host stopped while answering.
                context.Response.Abort();
            }
        }
    }
}
