/*
 * Sets up .NET Remoting over an IPC channel for RemoteClientObject. Connect registers a channel
 * under a fresh random name and returns a proxy for the object published as ClientListener at the
 * port named by theServerId; CreateReceiver registers a channel whose port is theServerId and
 * publishes RemoteClientObject there. Both channels let in only the account returned by
 * GetAuthorizedGroupName.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;

namespace Telvonex.RadarTracker.Communication
{
    public class ClientConnection
    {
        public RemoteClientObject Connect(string theServerId)
        {
            string notImportant = Guid.NewGuid().ToString();
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
            // Low limits the types the binary formatter will deserialize from incoming calls.
            provider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary props = new Hashtable();
            // A new GUID per call keeps each registered channel's name distinct within the
            // process.
            props["name"] = notImportant;
            props["portName"] = notImportant; // No clue why you need both a "name" and "portName"
            props["authorizedGroup"] = GetAuthorizedGroupName();
            var ipcChannel = new IpcChannel(props, null, provider);
            ChannelServices.RegisterChannel(ipcChannel, true);

            // GetObject only builds a proxy; an unreachable port shows up on the first call made
            // through it.
            return (RemoteClientObject)Activator.GetObject(
            typeof(RemoteClientObject),
             "ipc://" + theServerId + "/ClientListener");
        }

        public void CreateReceiver(string theServerId)
        {
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
            provider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary props = new Hashtable();
            props["name"] = theServerId;
            props["portName"] = theServerId;
            props["authorizedGroup"] = GetAuthorizedGroupName();
            var ipcChannel = new IpcChannel(props, null, provider);
            ChannelServices.RegisterChannel(ipcChannel, true);

            // Singleton: one object serves every caller on this channel.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteClientObject),
                    "ClientListener", WellKnownObjectMode.Singleton);
        }

        private string GetAuthorizedGroupName()
        {
            // Only the service, which runs as LocalSystem, calls the tray's channel.
            var systemIdentity = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            return (systemIdentity.Translate(typeof(NTAccount)) as NTAccount).Value;
        }
    }
}
