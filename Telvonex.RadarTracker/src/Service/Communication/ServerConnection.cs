using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class ServerConnection
    {
        public RemoteServerObject Connect(string theServerId)
        {
            string myId = Guid.NewGuid().ToString();

            BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
            sinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary channelProperties = new Hashtable();
            channelProperties["name"] = myId;
            channelProperties["portName"] = myId;
            channelProperties["authorizedGroup"] = GetAuthorizedGroupName();

            var channel = new IpcChannel(channelProperties, null, sinkProvider);
            ChannelServices.RegisterChannel(channel, true);

            string server = "ipc://" + theServerId + "/ServerListener";

            // Return the object that is published at the server
            RemoteServerObject serverObject = (RemoteServerObject)Activator.GetObject(typeof(RemoteServerObject), server);

            // This is to trigger the server to Init
            try
            {
                serverObject.Init();
            }
            catch (RemotingException)
            {
            }

            return serverObject;
        }

        /// <summary>
        /// Creates a receiver in the server which can be connected from remote sites.
        /// </summary>
        /// <param name="theServerId">Name of the server to be found from other sites.</param>
        public void CreateReceiver(string theServerId)
        {
            BinaryServerFormatterSinkProvider sinkProvider = new BinaryServerFormatterSinkProvider();
            sinkProvider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary channelProperties = new Hashtable();
            channelProperties["name"] = theServerId;
            channelProperties["portName"] = theServerId;
            channelProperties["authorizedGroup"] = GetAuthorizedGroupName();

            IpcChannel channel = null;
            bool success = false;

            try
            {
                channel = new IpcChannel(channelProperties, null, sinkProvider);
                success = true;
            }
            catch (RemotingException)
            {
                LoggerRegistryConfig.Log.Info("Error creating IpcChannel, retry");

                // Port may already have been take by another application. Retry.
                int retryCount = 0;
                while (!success && retryCount < 60)
                {
                    try
                    {
                        retryCount++;
                        channel = new IpcChannel(channelProperties, null, sinkProvider);
                        success = true;
                    }
                    catch (RemotingException)
                    {
                        // do nothing
                    }

                    Thread.Sleep(1000);
                }
            }

            if (channel != null)
            {
                ChannelServices.RegisterChannel(channel, true);
            }

            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteServerObject), "ServerListener", WellKnownObjectMode.Singleton);
        }

        /// <summary>
        /// Removes a channel in the server.
        /// </summary>
        /// <param name="theServerId">Name of the server to be removed.</param>
        public void RemoveReceiver(string theServerId)
        {
            ChannelServices.UnregisterChannel(ChannelServices.GetChannel(theServerId));
        }

        private string GetAuthorizedGroupName()
        {
            // The tray calls the service's channel as the user logged on at the desktop.
            var securityIdentifier = new SecurityIdentifier(WellKnownSidType.InteractiveSid, null);

            // translate identity
            return (securityIdentifier.Translate(typeof(NTAccount)) as NTAccount).Value;
        }
    }
}
