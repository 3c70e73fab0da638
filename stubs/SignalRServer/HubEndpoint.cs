// Stand-in for the SignalR 2 server's hub endpoint (Microsoft.AspNet.SignalR HubDispatcher with the
// server-sent events transport): speaks the SignalR 2 protocol that the .NET client uses
// (negotiate, connect/reconnect over server-sent events, start, send, ping, abort, keep-alive),
// calls hub methods on the project's own Hub<T> classes and sends Clients.All calls to every
// connected client.
namespace Microsoft.AspNet.SignalR.Hosting
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal sealed class HubEndpoint : IDisposable
    {
        /// <summary>
        /// The SignalR 2 defaults: a keep-alive every 10 s, the client gives up after twice that
        /// without one, and a connection without a stream is dropped after 30 s.
        /// </summary>
        private static readonly TimeSpan KeepAlive = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan DisconnectTimeout = TimeSpan.FromSeconds(30);
        private const string ServerProtocol = "2.1";

        private readonly ConcurrentDictionary<string, Connection> connections = new ConcurrentDictionary<string, Connection>();
        private readonly JsonSerializer serializer = new JsonSerializer();
        private readonly Timer keepAliveTimer;
        private long messageId;

        public HubEndpoint()
        {
            keepAliveTimer = new Timer(_ => SendKeepAlive(), null, KeepAlive, KeepAlive);
        }

        public void Dispose()
        {
            keepAliveTimer.Dispose();
            foreach (var connection in connections.Values)
            {
                connection.Detach();
            }

            connections.Clear();
        }

        public async Task ProcessRequestAsync(HttpListenerContext context, string action)
        {
            var query = context.Request.QueryString;
            var token = query["connectionToken"];
            switch (action.ToLowerInvariant())
            {
                case "negotiate":
                    var id = Guid.NewGuid().ToString();
                    connections[id] = new Connection();
                    var clientProtocol = query["clientProtocol"];
                    // ConnectionToken here is the plain connection id, whereas SignalR 2 issues a
                    // protected token built from the id and the user; TryWebSockets is always
                    // false in this stub.
                    WriteJson(context, new JObject
                    {
                        ["Url"] = context.Request.Url.AbsolutePath.Substring(0, context.Request.Url.AbsolutePath.Length - "/negotiate".Length),
                        ["ConnectionToken"] = id,
                        ["ConnectionId"] = id,
                        ["KeepAliveTimeout"] = KeepAlive.TotalSeconds * 2,
                        ["DisconnectTimeout"] = DisconnectTimeout.TotalSeconds,
                        ["ConnectionTimeout"] = 110.0,
                        ["TryWebSockets"] = false,
                        ["ProtocolVersion"] = clientProtocol != null && string.CompareOrdinal(clientProtocol, ServerProtocol) < 0 ? clientProtocol : ServerProtocol,
                        ["TransportConnectTimeout"] = 5.0,
                        ["LongPollDelay"] = 0.0,
                    });
                    break;

                // Only serverSentEvents is served, unlike SignalR 2, which also offers webSockets,
                // foreverFrame and longPolling; on reconnect the messageId and groupsToken the
                // client sends are ignored, and only the messages this stub held are replayed.
                case "connect":
                case "reconnect":
                    if (query["transport"] != "serverSentEvents" || token == null)
                    {
                        context.Response.StatusCode = 400;
                        context.Response.Close();
                        return;
                    }

                    // A token this host did not hand out belongs to a client of an earlier run of
                    // the server; it is taken up again as it is.
                    connections.GetOrAdd(token, _ => new Connection())
                        .Attach(context.Response, action == "connect" ? NextMessage("\"S\":1,\"M\":[]") : null);
                    break;

                case "start":
                    WriteJson(context, new JObject { ["Response"] = "started" });
                    break;

                case "ping":
                    WriteJson(context, new JObject { ["Response"] = "pong" });
                    break;

                case "send":
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = await reader.ReadToEndAsync().ConfigureAwait(false);
                    }

                    var data = body.Split('&').Select(WebUtility.UrlDecode).First(p => p.StartsWith("data=")).Substring(5);
                    WriteJson(context, await InvokeAsync(JObject.Parse(data)).ConfigureAwait(false));
                    break;

                case "abort":
                    if (token != null && connections.TryRemove(token, out var aborted))
                    {
                        aborted.Detach();
                    }

                    context.Response.Close();
                    break;

                default:
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    break;
            }
        }

        /// <summary>
        /// Sends one hub call to every connection as {"C":..,"M":[{"H":hub,"M":method,"A":[args]}]}.
        /// </summary>
        internal void SendToAll(string hub, string method, object[] args)
        {
            var invocation = new JObject
            {
                ["H"] = hub,
                ["M"] = method,
                ["A"] = JArray.FromObject(args, serializer),
            };
            var message = NextMessage("\"M\":[" + invocation.ToString(Formatting.None) + "]");
            foreach (var connection in connections.Values)
            {
                connection.Send(message);
            }
        }

        private string NextMessage(string content)
        {
            return "{\"C\":\"d-" + Interlocked.Increment(ref messageId) + "\"," + content + "}";
        }

        /// <summary>
        /// Runs {"H":hub,"M":method,"A":[args],"I":id} on a new instance of the hub class of that
        /// name and answers {"I":id} with "R" (the result) or "E" (the error).
        /// </summary>
        private async Task<JObject> InvokeAsync(JObject invocation)
        {
            var hubName = (string)invocation["H"];
            var methodName = (string)invocation["M"];
            var args = (JArray)invocation["A"] ?? new JArray();
            var response = new JObject { ["I"] = (string)invocation["I"] };
            var hubType = FindHubType(hubName);
            var method = hubType?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
            if (method == null)
            {
                response["E"] = $"'{methodName}' method could not be resolved on hub '{hubName}'.";
                return response;
            }

            try
            {
                // Only Clients is set on the new hub, unlike SignalR 2, which also sets Context
                // and Groups and sends the caller state "S" back; OnConnected, OnReconnected and
                // OnDisconnected are never called.
                var hub = Activator.CreateInstance(hubType);
                var clientsType = GetHubBase(hubType).GetGenericArguments()[0];
                hubType.GetProperty("Clients").SetValue(
                    hub,
                    Activator.CreateInstance(typeof(HubClients<>).MakeGenericType(clientsType), this, hubType.Name));
                var parameters = method.GetParameters();
                var result = method.Invoke(hub, args.Select((a, i) => a.ToObject(parameters[i].ParameterType, serializer)).ToArray());
                if (result is Task task)
                {
                    await task.ConfigureAwait(false);
                    result = method.ReturnType.IsGenericType ? method.ReturnType.GetProperty("Result").GetValue(task) : null;
                }

                if (method.ReturnType != typeof(void) && method.ReturnType != typeof(Task))
                {
                    response["R"] = result == null ? JValue.CreateNull() : JToken.FromObject(result, serializer);
                }
            }
            catch (Exception)
            {
                response["E"] = $"There was an error invoking Hub method '{hubName}.{methodName}'.";
            }

            return response;
        }

        /// <summary>
        /// Hubs are found by class name alone, and only among classes that derive from
        /// Hub&lt;T&gt;; a HubName attribute, which SignalR 2 honours, is not looked at.
        /// </summary>
        private static Type FindHubType(string hubName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a =>
                    {
                        try
                        {
                            return a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            return e.Types.Where(t => t != null).ToArray();
                        }
                    })
                .FirstOrDefault(t => !t.IsAbstract && string.Equals(t.Name, hubName, StringComparison.OrdinalIgnoreCase) && GetHubBase(t) != null);
        }

        private static Type GetHubBase(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Hub<>))
                {
                    return t;
                }
            }

            return null;
        }

        private static void WriteJson(HttpListenerContext context, JObject json)
        {
            var bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            context.Response.ContentType = "application/json; charset=UTF-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private void SendKeepAlive()
        {
            foreach (var pair in connections)
            {
                // A connection that has had no stream for longer than DisconnectTimeout is only
                // dropped from the table, with none of the disconnect handling SignalR 2 runs.
                if (!pair.Value.Send("{}", false) && DateTime.UtcNow - pair.Value.LostAt > DisconnectTimeout)
                {
                    connections.TryRemove(pair.Key, out _);
                }
            }
        }

        /// <summary>
        /// One client connection: its open server-sent events stream, if any, and the messages
        /// held while it has none (between connections and reconnects).
        /// </summary>
        private sealed class Connection
        {
            private readonly Queue<string> pending = new Queue<string>();
            private HttpListenerResponse stream;

            public DateTime LostAt { get; private set; } = DateTime.UtcNow;

            public void Attach(HttpListenerResponse response, string initMessage)
            {
                response.ContentType = "text/event-stream";
                response.SendChunked = true;
                lock (pending)
                {
                    Detach();
                    stream = response;
                    Write("initialized");
                    if (initMessage != null)
                    {
                        Write(initMessage);
                    }

                    while (stream != null && pending.Count > 0)
                    {
                        Write(pending.Dequeue());
                    }
                }
            }

            /// <summary>
            /// Writes a message to the stream, or holds it when there is none and hold is set;
            /// tells whether the stream took it.
            /// </summary>
            public bool Send(string message, bool hold = true)
            {
                lock (pending)
                {
                    if (stream != null && Write(message))
                    {
                        return true;
                    }

                    if (hold)
                    {
                        pending.Enqueue(message);
                    }

                    return false;
                }
            }

            public void Detach()
            {
                lock (pending)
                {
                    if (stream == null)
                    {
                        return;
                    }

                    try
                    {
                        stream.Close();
                    }
                    catch (Exception)
                    {
                        stream.Abort();
                    }

                    stream = null;
                    LostAt = DateTime.UtcNow;
                }
            }

            private bool Write(string message)
            {
                try
                {
                    var bytes = Encoding.UTF8.GetBytes("data: " + message + "\n\n");
                    stream.OutputStream.Write(bytes, 0, bytes.Length);
                    stream.OutputStream.Flush();
                    return true;
                }
                catch (Exception)
                {
                    stream.Abort();
                    stream = null;
                    LostAt = DateTime.UtcNow;
                    return false;
                }
            }
        }
    }
}
