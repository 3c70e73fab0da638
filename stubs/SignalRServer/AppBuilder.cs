// Stand-in for Owin.IAppBuilder and SignalR's Owin.OwinExtensions.MapSignalR(): the builder only
// records the paths at which hub endpoints are mapped.
namespace Owin
{
    using System.Collections.Generic;
    using Microsoft.AspNet.SignalR.Hosting;

    public interface IAppBuilder
    {
    }

    public static class OwinExtensions
    {
        /// <summary>
        /// Maps the hubs found in the loaded assemblies at the default path "/signalr".
        /// </summary>
        public static IAppBuilder MapSignalR(this IAppBuilder app)
        {
            ((AppBuilder)app).Connections.Add("/signalr", new HubEndpoint());
            return app;
        }
    }

    internal sealed class AppBuilder : IAppBuilder
    {
        internal Dictionary<string, HubEndpoint> Connections { get; } = new Dictionary<string, HubEndpoint>();
    }
}
