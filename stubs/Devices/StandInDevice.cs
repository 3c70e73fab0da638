// Stand-in for a network video device's HTTP interface (the part radar and PTZ camera share):
// a plain HTTP/1.1 server on 127.0.0.1 answering param.cgi, pwdgrp.cgi, date.cgi, the JSON API
// version call, MJPEG video and the metadata streams, with the device's state kept in memory.
// Without an account every call that is fine answers 200; with one, only calls that carry its
// credentials (or those of a user added with pwdgrp.cgi), by Digest or Basic, are served.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace DeviceStandIn
{
    /// <summary>One HTTP request as the handlers see it: path, decoded query values and body.</summary>
    public sealed class Request
    {
        public string Method;
        public string Path;
        public List<KeyValuePair<string, string>> Query = new List<KeyValuePair<string, string>>();
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string key] => Query.FirstOrDefault(p => p.Key == key).Value;
    }

    public abstract class StandInDevice
    {
        protected const string Boundary = "myboundary";
        private static readonly Regex WildcardSegment = new Regex(@"\\\*");
        private static readonly Regex AuthorizationField = new Regex(@"(\w+)=(?:""([^""]*)""|([^\s,]*))");
        /// <summary>Users added with pwdgrp.cgi and their passwords.</summary>
        private readonly Dictionary<string, string> users = new Dictionary<string, string>();
        private TcpListener listener;
        private volatile bool running;

        protected StandInDevice(int port, string serialNumber, string model)
        {
            Port = port;
            SerialNumber = serialNumber;
            Model = model;
            Parameters["Brand.ProdNbr"] = model;
            Parameters["Properties.System.SerialNumber"] = serialNumber;
            Parameters["Properties.API.HTTP.Version"] = "3";
            Parameters["Properties.Firmware.Version"] = "1.0.0";
            Parameters["ImageSource.NbrOfSources"] = "1";
            Parameters["ImageSource.I0.Type"] = "Video";
            Parameters["AudioSource.NbrOfSources"] = "0";
            Parameters["Network.HostName"] = model.ToLowerInvariant();
            Parameters["Properties.Image.NbrOfViews"] = "1";
            Parameters["Image.I0.Enabled"] = "yes";
            Parameters["Image.I0.Name"] = "View Area 1";
            Parameters["Properties.Radar.Radar"] = "no";
            Parameters["Properties.PTZ.PTZ"] = "no";
        }

        public int Port { get; }

        public string SerialNumber { get; }

        public string Model { get; }

        /// <summary>Parameters as param.cgi lists them, keys without the "root." prefix.</summary>
        public SortedDictionary<string, string> Parameters { get; } = new SortedDictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// The device's account given at start: while set, a request without its credentials (or
        /// those of a user added with pwdgrp.cgi) is answered 401 with a Digest and a Basic challenge.
        /// </summary>
        public NetworkCredential Account { get; set; }

        /// <summary>Added to the real clock in date.cgi answers.</summary>
        public TimeSpan ClockOffset { get; set; }

        public bool UserExists(string user)
        {
            lock (users)
            {
                return users.ContainsKey(user);
            }
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            running = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "StandIn:" + Port }.Start();
            OnStart();
        }

        public virtual void Stop()
        {
            running = false;
            listener?.Stop();
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>Answers one request; returns false when the path is unknown (404).</summary>
        protected virtual bool Handle(Request request, Stream stream)
        {
            switch (request.Path)
            {
                case "/telvonex-cgi/admin/param.cgi":
                case "/telvonex-cgi/view/param.cgi":
                    Reply(stream, 200, "text/plain", request["action"] == "update" ? UpdateParameters(request) : ListParameters(request["group"] ?? string.Empty));
                    return true;
                case "/telvonex-cgi/pwdgrp.cgi":
                    Reply(stream, 200, "text/html", "<html><body>" + ChangeUsers(request) + "</body></html>");
                    return true;
                case "/telvonex-cgi/admin/date.cgi":
                    Reply(stream, 200, "text/plain", (DateTime.Now + ClockOffset).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    return true;
                case "/telvonex-cgi/ptz-autotracking/viewer.cgi":
                    ReplyJson(stream, request, (method, p) => method == "getSupportedVersions" ? new JObject { ["apiVersions"] = new JArray("1.0") } : null);
                    return true;
                case "/telvonex-cgi/mjpg/video.cgi":
                    StreamVideo(stream, request);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Draws the device's current state into a video frame.</summary>
        protected abstract void DrawFrame(Graphics graphics, int width, int height);

        /// <summary>Writes the metadata document the stream named by the request carries now, or returns null.</summary>
        protected abstract Func<string> MetadataSource(Request request);

        protected static void Reply(Stream stream, int status, string contentType, string body)
        {
            Reply(stream, status, contentType, Encoding.UTF8.GetBytes(body));
        }

        protected static void Reply(Stream stream, int status, string contentType, byte[] body)
        {
            var head = $"HTTP/1.1 {status} {(status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request")}\r\n" +
                       $"Content-Type: {contentType}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            var bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// Answers a JSON API call: the handler gets the method name and params and returns the data
        /// object, or null for a method this device does not know (answered with an error object).
        /// </summary>
        protected static void ReplyJson(Stream stream, Request request, Func<string, JObject, JToken> handler)
        {
            var call = JObject.Parse(Encoding.UTF8.GetString(request.Body));
            var method = (string)call["method"];
            var answer = new JObject { ["apiVersion"] = call["apiVersion"] ?? "1.0", ["method"] = method };
            if (call["context"] != null)
            {
                answer["context"] = call["context"];
            }

            var data = handler(method, call["params"] as JObject ?? new JObject());
            if (data != null)
            {
                answer["data"] = data;
            }
            else
            {
                answer["error"] = new JObject { ["errorCode"] = 2002, ["errorMsg"] = "Method not supported: " + method };
            }

            Reply(stream, 200, "application/json", answer.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>Writes one part of a multipart/x-mixed-replace stream.</summary>
        protected static void WritePart(Stream stream, string contentType, byte[] content)
        {
            var head = Encoding.ASCII.GetBytes($"--{Boundary}\r\nContent-Type: {contentType}\r\nContent-Length: {content.Length}\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(content, 0, content.Length);
            stream.Write(new byte[] { 13, 10 }, 0, 2);
            stream.Flush();
        }

        private static void WriteStreamHead(Stream stream)
        {
            var head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary={Boundary}\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
        }

        /// <summary>
        /// Lists the parameters in the comma-separated groups; a group matches the key it names and
        /// every key under it, "*" standing for one name segment. LF line endings, "root." prefix.
        /// </summary>
        private string ListParameters(string groups)
        {
            var patterns = groups.Split(',')
                .Select(g => g.Trim())
                .Where(g => g.Length > 0)
                .Select(g => new Regex("^" + WildcardSegment.Replace(Regex.Escape(g.StartsWith("root.") ? g.Substring(5) : g), "[^.]+") + @"(\.|$)"))
                .ToList();
            var text = new StringBuilder();
            lock (Parameters)
            {
                foreach (var parameter in Parameters.Where(p => patterns.Any(r => r.IsMatch(p.Key))))
                {
                    text.Append("root.").Append(parameter.Key).Append('=').Append(parameter.Value).Append('\n');
                }
            }

            return text.ToString();
        }

        private string UpdateParameters(Request request)
        {
            var updates = request.Query.Where(p => p.Key != "action" && p.Key != "usergroup")
                .Select(p => new KeyValuePair<string, string>(p.Key.StartsWith("root.") ? p.Key.Substring(5) : p.Key, p.Value))
                .ToList();
            lock (Parameters)
            {
                var unknown = updates.FirstOrDefault(p => !Parameters.ContainsKey(p.Key));
                if (unknown.Key != null)
                {
                    return $"# Error: Error setting '{unknown.Key}' to '{unknown.Value}'!";
                }

                updates.ForEach(p => Parameters[p.Key] = p.Value);
            }

            return "OK";
        }

        private string ChangeUsers(Request request)
        {
            var user = request["user"] ?? string.Empty;
            lock (users)
            {
                switch (request["action"])
                {
                    case "add" when !Regex.IsMatch(user, "^[A-Za-z0-9_]+$"):
                        return "Error: invalid user name.";
                    case "add" when users.ContainsKey(user):
                        return "Error: account " + user + " already exists.";
                    case "add":
                        users[user] = request["pwd"] ?? string.Empty;
                        return "Created account " + user + ".";
                    case "remove" when users.Remove(user):
                        return "Removed account " + user + ".";
                    case "remove":
                        return "Error: account " + user + " does not exist.";
                    default:
                        return "Error: unknown action.";
                }
            }
        }

        private void StreamVideo(Stream stream, Request request)
        {
            var size = Regex.Match(request["resolution"] ?? string.Empty, @"^(\d+)x(\d+)$");
            string[] resolution;
            lock (Parameters)
            {
                resolution = Parameters["Properties.Image.Resolution"].Split(',')[0].Split('x');
            }

            var width = size.Success ? int.Parse(size.Groups[1].Value) : int.Parse(resolution[0]);
            var height = size.Success ? int.Parse(size.Groups[2].Value) : int.Parse(resolution[1]);
            var fps = int.TryParse(request["fps"], out var f) && f > 0 ? Math.Min(f, 10) : 5;
            var quality = int.TryParse(request["compression"], out var c) ? Math.Max(5, 100 - c) : 70;
            var encoder = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Jpeg.Guid);
            var encoderParameters = new EncoderParameters(1) { Param = { [0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality) } };

            WriteStreamHead(stream);
            while (running)
            {
                using (var bitmap = new Bitmap(width, height))
                using (var graphics = Graphics.FromImage(bitmap))
                using (var jpeg = new MemoryStream())
                {
                    DrawFrame(graphics, width, height);
                    bitmap.Save(jpeg, encoder, encoderParameters);
                    WritePart(stream, "image/jpeg", jpeg.ToArray());
                }

                Thread.Sleep(1000 / fps);
            }
        }

        /// <summary>
        /// Serves a metadata stream as multipart/x-mixed-replace with one XML document per part;
        /// the media parser stand-in reads it in place of the RTSP-over-HTTP tunnel.
        /// </summary>
        private bool StreamMetadata(Stream stream, Request request)
        {
            var source = MetadataSource(request);
            if (source == null)
            {
                return false;
            }

            WriteStreamHead(stream);
            while (running)
            {
                WritePart(stream, "application/xml", Encoding.UTF8.GetBytes(source()));
                Thread.Sleep(200);
            }

            return true;
        }

        private void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    var request = ReadRequest(stream);
                    if (request == null)
                    {
                        return;
                    }

                    if (Account != null && !IsAuthorized(request))
                    {
                        var challenge = Encoding.ASCII.GetBytes($"HTTP/1.1 401 Unauthorized\r\nWWW-Authenticate: Digest realm=\"{Model}\", nonce=\"{Guid.NewGuid():N}\", qop=\"auth\"\r\n" +
                                                                $"WWW-Authenticate: Basic realm=\"{Model}\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(challenge, 0, challenge.Length);
                        return;
                    }

                    var handled = request.Path == "/telvonex-media/media.amp" ? StreamMetadata(stream, request) : Handle(request, stream);
                    if (!handled)
                    {
                        Reply(stream, 404, "text/plain", "Not found: " + request.Path);
                    }
                }
                catch (IOException)
                {
                    // The client went away, e.g. a video or metadata stream was closed.
                }
                catch (Exception exception) when (!(exception is ThreadAbortException))
                {
                    Console.Error.WriteLine(exception);
                    try
                    {
                        Reply(stream, 400, "text/plain", exception.Message);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>Checks the request's Basic or Digest (RFC 2617, MD5) credentials against the known accounts.</summary>
        private bool IsAuthorized(Request request)
        {
            if (!request.Headers.TryGetValue("Authorization", out var authorization))
            {
                return false;
            }

            var space = authorization.IndexOf(' ');
            var scheme = space < 0 ? authorization : authorization.Substring(0, space);
            if (scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase))
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(space + 1).Trim())).Split(new[] { ':' }, 2);
                return pair.Length == 2 && PasswordOf(pair[0]) == pair[1];
            }

            var fields = AuthorizationField.Matches(authorization).Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
            string Field(string name) => fields.TryGetValue(name, out var value) ? value : string.Empty;
            var password = PasswordOf(Field("username"));
            if (!scheme.Equals("Digest", StringComparison.OrdinalIgnoreCase) || password == null)
            {
                return false;
            }

            var ha1 = Md5($"{Field("username")}:{Model}:{password}");
            var ha2 = Md5($"{request.Method}:{Field("uri")}");
            var expected = fields.ContainsKey("qop")
                ? Md5($"{ha1}:{Field("nonce")}:{Field("nc")}:{Field("cnonce")}:{Field("qop")}:{ha2}")
                : Md5($"{ha1}:{Field("nonce")}:{ha2}");
            return Field("realm") == Model && Field("response").Equals(expected, StringComparison.OrdinalIgnoreCase);
        }

        private string PasswordOf(string user)
        {
            if (user == Account.UserName)
            {
                return Account.Password;
            }

            lock (users)
            {
                return users.TryGetValue(user, out var password) ? password : null;
            }
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
            }
        }

        private static Request ReadRequest(NetworkStream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }

                head.Append((char)b);
            }

            var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var requestLine = lines[0].Split(' ');
            var target = requestLine[1];
            var queryStart = target.IndexOf('?');
            var request = new Request { Method = requestLine[0], Path = queryStart < 0 ? target : target.Substring(0, queryStart) };
            if (queryStart >= 0)
            {
                foreach (var pair in target.Substring(queryStart + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var eq = pair.IndexOf('=');
                    request.Query.Add(eq < 0
                        ? new KeyValuePair<string, string>(Uri.UnescapeDataString(pair), string.Empty)
                        : new KeyValuePair<string, string>(Uri.UnescapeDataString(pair.Substring(0, eq)), Uri.UnescapeDataString(pair.Substring(eq + 1))));
                }
            }

            foreach (var line in lines.Skip(1))
            {
                var colon = line.IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            if (request.Headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                var proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(proceed, 0, proceed.Length);
            }

            if (request.Headers.TryGetValue("Content-Length", out var length))
            {
                request.Body = new byte[int.Parse(length, CultureInfo.InvariantCulture)];
                for (var read = 0; read < request.Body.Length;)
                {
                    var n = stream.Read(request.Body, read, request.Body.Length - read);
                    if (n <= 0)
                    {
                        throw new IOException("Request body cut short");
                    }

                    read += n;
                }
            }

            return request;
        }
    }
}
