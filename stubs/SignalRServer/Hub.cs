// Stand-in for Microsoft.AspNet.SignalR.Hub<T> (SignalR 2 server): a hub whose Clients.All is a
// proxy of T that sends every call on T to all connected clients as a hub message.
namespace Microsoft.AspNet.SignalR
{
    using Microsoft.AspNet.SignalR.Hubs;

    public abstract class Hub<T> where T : class
    {
        public IHubCallerConnectionContext<T> Clients { get; set; }
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHubCallerConnectionContext<T>
    {
        T All { get; }
    }
}
