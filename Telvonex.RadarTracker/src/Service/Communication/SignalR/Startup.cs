/*
 * OWIN startup class passed to WebApp.Start. Configuration maps the SignalR hubs at the default
 * /signalr path.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System.Diagnostics.CodeAnalysis;
    using Owin;

    public sealed class Startup
    {
        [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Required by SignalR")]
        public void Configuration(IAppBuilder app)
        {
            app.MapSignalR();
        }
    }
}
