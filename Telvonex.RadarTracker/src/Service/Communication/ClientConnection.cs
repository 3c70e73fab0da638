/*
 * Sets up .NET Remoting over IPC for RemoteClientObject. Connect registers a channel with a random
 * GUID as name and port and returns a proxy to ClientListener at the port named by theServerId.
 * CreateReceiver registers a channel with theServerId as its port and publishes a single
 * RemoteClientObject under ClientListener. Access to both is limited to the account
 * GetAuthorizedGroupName returns.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class ClientConnection
    {
        public RemoteClientObject Connect(string theServerId)
        {
            // A fresh GUID per call keeps this channel's name apart from any channel already
            // registered in the process.
            string myId = Guid.NewGuid().ToString();

            BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
            // Low limits which types the binary formatter deserializes from incoming calls.
            sinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary channelProperties = new Hashtable();
            channelProperties["name"] = myId;
            channelProperties["portName"] = myId;
            channelProperties["authorizedGroup"] = GetAuthorizedGroupName();

            var channel = new IpcChannel(channelProperties, null, sinkProvider);
            ChannelServices.RegisterChannel(channel, true);

            string server = "ipc://" + theServerId + "/ClientListener";

            // Return the object that is published at the server
            return (RemoteClientObject)Activator.GetObject(typeof(RemoteClientObject), server);
        }

        public void CreateReceiver(string theServerId)
        {
            BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
            sinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary channelProperties = new Hashtable();
            channelProperties["name"] = theServerId;
            channelProperties["portName"] = theServerId;
            channelProperties["authorizedGroup"] = GetAuthorizedGroupName();

            var channel = new IpcChannel(channelProperties, null, sinkProvider);
            ChannelServices.RegisterChannel(channel, true);

            // Singleton: one RemoteClientObject serves every caller on this channel.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteClientObject), "ClientListener", WellKnownObjectMode.Singleton);
        }

        /// <summary>
        /// Translate turns the LocalSystem SID into its account name, the form the channel's
        /// authorizedGroup property takes.
        /// </summary>
        private string GetAuthorizedGroupName()
        {
            // Only the service, which runs as LocalSystem, calls the tray's channel.
            var securityIdentifier = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);

            // translate identity
            return (securityIdentifier.Translate(typeof(NTAccount)) as NTAccount).Value;
        }
    }
}
