/*
 * Sets up IPC remoting for RemoteServerObject, published as ServerListener. Connect registers a
 * channel under a random name, returns a proxy and makes one Init call to reach the server.
 * CreateReceiver registers a channel whose port is theServerId and publishes the object, retrying
 * channel creation when it fails; RemoveReceiver unregisters that channel by the same id. Both
 * channels let in only the group returned by GetAuthorizedGroupName.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Principal;
using System.Threading;
using Telvonex.LoggerRegistryConfig;

namespace Telvonex.RadarTracker.Communication
{
    public class ServerConnection
    {
        public RemoteServerObject Connect(string theServerId)
        {
            string notImportant = Guid.NewGuid().ToString();
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
            provider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary props = new Hashtable();
            props["name"] = notImportant;
            props["portName"] = notImportant; // No clue why you need both a "name" and "portName"
            props["authorizedGroup"] = GetAuthorizedGroupName();
            var ipcChannel = new IpcChannel(props, null, provider);
            ChannelServices.RegisterChannel(ipcChannel, true);

            RemoteServerObject remObj = (RemoteServerObject)Activator.GetObject(
            typeof(RemoteServerObject),
             "ipc://" + theServerId + "/ServerListener");
            try
            {
                // A RemotingException from this first call is ignored, so the proxy is returned
                // even when the server does not answer yet; later calls raise their own errors.
                remObj.Init();
            }
            catch (RemotingException)
            { }
            return remObj;
        }

        public void CreateReceiver(string theServerId)
        {
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
            provider.TypeFilterLevel = TypeFilterLevel.Low;

            IDictionary props = new Hashtable();
            props["name"] = theServerId;
            props["portName"] = theServerId;
            props["authorizedGroup"] = GetAuthorizedGroupName();
            IpcChannel ipcChannel = null;
            var success = false;
            try
            {
                ipcChannel = new IpcChannel(props, null, provider);
                success = true;
            }
            catch (RemotingException)
            {
                Log.Info("Error creating IpcChannel, retry");
                // After the first failure up to 60 more attempts are made, one second apart, so
                // about a minute in all.
                var timeout = 0;
                while (!success && timeout < 60)
                {
                    try
                    {
                        timeout++;
                        ipcChannel = new IpcChannel(props, null, provider);
                        success = true;
                    }
                    catch (RemotingException)
                    {
                        // Do nothing
                    }
                    // The wait also follows the successful attempt, adding one second.
                    Thread.Sleep(1000);
                }
            }
            // After 60 failed attempts no channel is registered, but the service type below is
            // still registered.
            if (ipcChannel != null)
            {
                ChannelServices.RegisterChannel(ipcChannel, true);
            }

            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteServerObject),
                    "ServerListener", WellKnownObjectMode.Singleton);
        }

        public void RemoveReceiver(string theServerId)
        {
            // Looks the channel up by name; CreateReceiver named it theServerId, so the same id
            // must be passed.
            ChannelServices.UnregisterChannel(ChannelServices.GetChannel(theServerId));
        }

        private string GetAuthorizedGroupName()
        {
            // The tray calls the service's channel as the user logged on at the desktop.
            var interactiveIdentity = new SecurityIdentifier(WellKnownSidType.InteractiveSid, null);
            return (interactiveIdentity.Translate(typeof(NTAccount)) as NTAccount).Value;
        }
    }
}
