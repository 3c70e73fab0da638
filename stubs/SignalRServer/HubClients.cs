// Stand-in for SignalR 2's hub caller context (Hub<T>.Clients): All is a transparent proxy of the
// client interface T whose every call goes to all connected clients.
namespace Microsoft.AspNet.SignalR.Hosting
{
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.Threading.Tasks;
    using Microsoft.AspNet.SignalR.Hubs;

    internal sealed class HubClients<T> : IHubCallerConnectionContext<T>
    {
        public HubClients(HubEndpoint endpoint, string hubName)
        {
            All = (T)new AllClientsProxy(endpoint, hubName).GetTransparentProxy();
        }

        public T All { get; }

        private sealed class AllClientsProxy : RealProxy
        {
            private readonly HubEndpoint endpoint;
            private readonly string hubName;

            public AllClientsProxy(HubEndpoint endpoint, string hubName)
                : base(typeof(T))
            {
                this.endpoint = endpoint;
                this.hubName = hubName;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                endpoint.SendToAll(hubName, call.MethodName, call.Args);
                return new ReturnMessage(Task.CompletedTask, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
