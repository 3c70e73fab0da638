/*
 * Shared client for the local SignalR hub, used by both the service and the tray app. Start builds
 * a fresh connection and proxy, clears the record of attached handlers, hooks connection events
 * and connects in the background. Stop detaches those events and stops the connection. When the
 * connection closes it is stopped and rebuilt. Each Connected transition is passed to listeners so
 * they can attach handlers again through On, which attaches each method name at most once per
 * proxy. Outgoing calls go through ExecuteMethod, which queues them in order and logs their
 * failures.
 */
namespace Telvonex.RadarTracker.Service.Communication.SignalR
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.LoggerRegistryConfig;
    using Microsoft.AspNet.SignalR.Client;

    internal abstract class SignalRClientBase : IDisposable
    {
        /// <summary>
        /// These names must match RadarTrackerHub's method names, since proxies invoke and
        /// subscribe by string.
        /// </summary>
        protected const string SendToServerGroupUpdateEventArgsMethod = "SendToServerGroupUpdateEventArgsAsync";
        protected const string SendToServerSetValueEventArgsMethod = "SendToServerSetValueEventArgsAsync";
        protected const string SendToServerRefreshStateMethod = "SendToServerRefreshStateAsync";
        protected const string SendToClientTrackingDataEventsMethod = "SendToClientTrackingDataEventsAsync";
        protected const string SendToClientStateChangedEventsMethod = "SendToClientStateChangedEventsAsync";
        /// <summary>
        /// TimeSpan(long) counts 100 ns ticks, so 1000 ticks give Stop a 0.1 ms timeout.
        /// </summary>
        private const long StopTimeOutInTicks = 1000;

        private HubConnection hubConnection;

        /// <summary>Methods with a handler on the current proxy.</summary>
        private readonly HashSet<string> subscribedMethods = new HashSet<string>();

        private readonly object sendLock = new object();

        /// <summary>The last call sent; the next one starts when it has ended.</summary>
        private Task lastSend = Task.CompletedTask;

        public event EventHandler<ConnectionStateEventArgs> OnConnectionStateChanged;

        protected IHubProxy HubProxy { get; private set; }

        public void Start()
        {
            // A restart first detaches the old connection's handlers so they do not fire for the
            // replaced connection.
            if (hubConnection != null)
            {
                Stop();
            }

            // With useDefaultUrl false, the /signalr path already in the address is used as is and
            // not appended again.
            hubConnection = new HubConnection(SignalRConfig.ServerAddressForClient, useDefaultUrl: false);
            hubConnection.EnsureReconnecting();
            // Each transport gets one second to connect.
            hubConnection.TransportConnectTimeout = TimeSpan.FromSeconds(1);
            HubProxy = hubConnection.CreateHubProxy(SignalRConfig.ServerHub);
            // A new proxy has no handlers yet, so the record is emptied to let On attach them
            // again.
            lock (subscribedMethods)
            {
                subscribedMethods.Clear();
            }

            hubConnection.Error += ErrorHandler;
            hubConnection.StateChanged += StateChangedHandler;
            hubConnection.Closed += ConnectionClosed;

            // Connecting runs in the background so Start returns at once. A failed connect is only
            // logged, and no Connected event follows.
            Task.Run(async () =>
            {
                try
                {
                    await hubConnection.Start().ConfigureAwait(false);
                }
                catch (AggregateException e)
                {
                    Log.Warn($"Connection error: {string.Join(",", e.InnerExceptions.Select(s => s.Message))}");
                }
            });
        }

        public void Stop()
        {
            if (hubConnection == null)
            {
                Log.Warn("Stop, Hub connection is null.");
                return;
            }

            // The connection is stopped but not disposed here; Dispose does that.
            hubConnection.StateChanged -= StateChangedHandler;
            hubConnection.Error -= ErrorHandler;
            hubConnection.Closed -= ConnectionClosed;
            hubConnection.Stop(new TimeSpan(StopTimeOutInTicks));
        }

        public virtual void Dispose()
        {
            hubConnection?.Dispose();
            hubConnection = null;
        }

        /// <summary>
        /// Fire-and-forget: the call is silently skipped unless the connection is Connected, and
        /// errors are logged instead of reaching the caller. Calls go out one after another, so a
        /// later status never arrives before an earlier one.
        /// </summary>
        protected void ExecuteMethod(string methodName, Func<Task> action)
        {
            // The lock makes reading and replacing lastSend one step, so two callers cannot both
            // chain onto the same task.
            lock (sendLock)
            {
                // ContinueWith with an async lambda yields a task of a task, and Unwrap gives one
                // that ends when the call itself ends, so the next send waits for it. The previous
                // task's outcome is ignored. Errors are caught inside, so one failure never halts
                // the chain.
                lastSend = lastSend.ContinueWith(
                    async previous =>
                        {
                            try
                            {
                                // The state is read when the call's turn comes, not when it was
                                // queued, so a call queued while connected is dropped if the link
                                // has gone by then.
                                if (hubConnection?.State == ConnectionState.Connected)
                                {
                                    await action().ConfigureAwait(false);
                                }
                            }
                            catch (Exception e)
                            {
                                Log.Error($"When trying to send method: {methodName} error occurred: {e}");
                            }
                        },
                    CancellationToken.None,
                    TaskContinuationOptions.None,
                    TaskScheduler.Default).Unwrap();
            }
        }

        /// <summary>
        /// Registers a handler once per proxy: callers register again on every Connected, which a
        /// reconnect of the same connection raises as well.
        /// </summary>
        protected void On<T>(string methodName, Action<T> action)
        {
            // Add returns false for a name already present, so a second registration for that name
            // is ignored even with a different action.
            lock (subscribedMethods)
            {
                if (subscribedMethods.Add(methodName))
                {
                    HubProxy.On(methodName, action);
                }
            }
        }

        /// <summary>
        /// Parameterless form for methods without a payload, under the same once-per-proxy rule.
        /// </summary>
        protected void On(string methodName, Action action)
        {
            lock (subscribedMethods)
            {
                if (subscribedMethods.Add(methodName))
                {
                    HubProxy.On(methodName, action);
                }
            }
        }

        private void ConnectionClosed()
        {
            // Rebuilding creates a new proxy. Handlers come back through the Connected event that
            // the new connection raises.
            Stop();
            Start();
        }

        private static void ErrorHandler(Exception exception)
        {
            Log.Error($"SignalR error occurred: {exception}");
        }

        private void StateChangedHandler(StateChange stateChanged)
        {
            // Only Connected and Disconnected reach listeners. Connecting and Reconnecting are
            // ignored, and any other value throws.
            switch (stateChanged.NewState)
            {
                case ConnectionState.Connected:
                    OnConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(ConnectionStates.Connected));
                    break;

                case ConnectionState.Disconnected:
                    OnConnectionStateChanged?.Invoke(this, new ConnectionStateEventArgs(ConnectionStates.Disconnected));
                    break;

                case ConnectionState.Connecting:
                case ConnectionState.Reconnecting:
                    break;

                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
