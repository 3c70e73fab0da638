// Stand-in for the maker's native media parser, the COM component behind JaldeZa's
// RalbeRenClass, which cannot be created under Mono. It implements the interop's RalbeRen
// (IRalbeRen plus its events) and the connection points that JaldeZa's IRalbeRenEvents_EventProvider
// uses. Given a stream URL (SetAdditionalMediaSource), Connect and Start, it reads the metadata
// stream from the device stand-in (stubs/Devices) and calls each advised sink's OnMetaDataSample
// once per XML document. The axrtsphttp[s]:// scheme (RTSP tunnelled in HTTP) is read as a plain
// http[s]:// GET that answers multipart/x-mixed-replace, one document per part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using JaldeZa;

namespace MediaParserStandIn
{
    public sealed class RalbeRenStandIn : RalbeRen, IConnectionPointContainer
    {
        private static int lastCookie;
        private readonly SinkConnectionPoint connectionPoint;
        private readonly Dictionary<int, string> sources = new Dictionary<int, string>();
        private readonly Dictionary<int, NetworkCredential> credentials = new Dictionary<int, NetworkCredential>();
        private IRalbeRenEvents_Event events;
        private HttpWebResponse response;
        private Thread reader;
        private volatile bool stopping;
        private int cookie;
        private DateTime connectedAt;

        public RalbeRenStandIn()
        {
            connectionPoint = new SinkConnectionPoint(this);
        }

        public event IRalbeRenEvents_OnErrorEventHandler OnError { add => Events.OnError += value; remove => Remove(() => Events.OnError -= value); }

        public event IRalbeRenEvents_OnTriggerDataEventHandler OnTriggerData { add => Events.OnTriggerData += value; remove => Remove(() => Events.OnTriggerData -= value); }

        public event IRalbeRenEvents_OnTriggerData32EventHandler OnTriggerData32 { add => Events.OnTriggerData32 += value; remove => Remove(() => Events.OnTriggerData32 -= value); }

        public event IRalbeRenEvents_OnVideoSampleEventHandler OnVideoSample { add => Events.OnVideoSample += value; remove => Remove(() => Events.OnVideoSample -= value); }

        public event IRalbeRenEvents_OnVideoSample32EventHandler OnVideoSample32 { add => Events.OnVideoSample32 += value; remove => Remove(() => Events.OnVideoSample32 -= value); }

        public event IRalbeRenEvents_OnAudioSampleEventHandler OnAudioSample { add => Events.OnAudioSample += value; remove => Remove(() => Events.OnAudioSample -= value); }

        public event IRalbeRenEvents_OnAudioSample32EventHandler OnAudioSample32 { add => Events.OnAudioSample32 += value; remove => Remove(() => Events.OnAudioSample32 -= value); }

        public event IRalbeRenEvents_OnMetaDataSampleEventHandler OnMetaDataSample { add => Events.OnMetaDataSample += value; remove => Remove(() => Events.OnMetaDataSample -= value); }

        public event IRalbeRenEvents_OnMetaDataSample32EventHandler OnMetaDataSample32 { add => Events.OnMetaDataSample32 += value; remove => Remove(() => Events.OnMetaDataSample32 -= value); }

        /// <summary>
        /// The interop's event provider, created as the runtime does for a COM object: the type named
        /// by IRalbeRenEvents_Event's ComEventInterface attribute, over this connection point container.
        /// </summary>
        private IRalbeRenEvents_Event Events
        {
            get
            {
                lock (sources)
                {
                    if (events == null)
                    {
                        var providerType = typeof(IRalbeRenEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
                        events = (IRalbeRenEvents_Event)Activator.CreateInstance(providerType, this);
                    }

                    return events;
                }
            }
        }

        public void SetAdditionalMediaSource(string MediaURL, string MediaUsername, string MediaPassword, int Index, int reserved)
        {
            lock (sources)
            {
                sources[Index] = MediaURL;
                credentials[Index] = string.IsNullOrEmpty(MediaUsername) ? null : new NetworkCredential(MediaUsername, MediaPassword);
            }
        }

        public void Connect(out int pCookieID, out int pNumberOfStreams, out object pMediaType)
        {
            if (response != null)
            {
                throw new COMException("Already connected", (int)AMP_ERROR.AMP_E_ALREADY_CONNECTED);
            }

            string url;
            NetworkCredential credential;
            lock (sources)
            {
                if (!sources.TryGetValue(0, out url))
                {
                    throw new COMException("No media source set", (int)AMP_ERROR.AMP_E_CONNECT_SOURCE);
                }

                credential = credentials[0];
            }

            var request = (HttpWebRequest)WebRequest.Create(Regex.Replace(url, "^axrtsphttp", "http", RegexOptions.IgnoreCase));
            request.Credentials = credential;
            request.ReadWriteTimeout = 10000;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException exception)
            {
                var status = (exception.Response as HttpWebResponse)?.StatusCode;
                throw new COMException(exception.Message, (int)(status == HttpStatusCode.Unauthorized ? AMP_ERROR.AMP_E_ACCESSDENIED : AMP_ERROR.AMP_E_CONNECT_SOURCE));
            }

            connectedAt = DateTime.UtcNow;
            cookie = Interlocked.Increment(ref lastCookie);
            pCookieID = cookie;
            pNumberOfStreams = 1;
            pMediaType = response.ContentType;
        }

        public void Start()
        {
            if (response == null)
            {
                throw new COMException("Not connected", (int)AMP_ERROR.AMP_E_NOT_CONNECTED);
            }

            if (reader != null)
            {
                throw new COMException("Already started", (int)AMP_ERROR.AMP_E_ALREADY_STARTED);
            }

            stopping = false;
            var stream = response.GetResponseStream();
            reader = new Thread(() => Read(stream)) { IsBackground = true, Name = "RalbeRenStandIn" };
            reader.Start();
        }

        public void Stop()
        {
            var running = reader;
            if (running == null)
            {
                return;
            }

            stopping = true;
            response?.Close();
            running.Join(5000);
            reader = null;
        }

        public void Disconnect()
        {
            Stop();
            response?.Close();
            response = null;
        }

        public void GetVideoSize(out int pWidth, out int pHeight)
        {
            // Metadata-only streams carry no video.
            pWidth = 0;
            pHeight = 0;
        }

        public void GetVideoCodec(out int pCodec)
        {
            pCodec = (int)AMP_CODEC.AMP_C_NONE;
        }

        public void GetAudioCodec(out int pCodec)
        {
            pCodec = (int)AMP_CODEC.AMP_C_NONE;
        }

        public void SendRenewStream(int dwFlags)
        {
        }

        public void SetProxy(string ProxyName, string Username, string Password)
        {
        }

        public void SetPositions32(int theStartPositionLow, int theStartPositionHigh, int theStopPositionLow, int theStopPositionHigh)
        {
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            // In this stub, enumerating connection points throws NotImplementedException, which
            // reaches COM callers as E_NOTIMPL. A COM connection point container is expected to
            // return an enumerator over its points instead, so callers here must go through
            // FindConnectionPoint.
            throw new NotImplementedException();
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IRalbeRenEvents).GUID)
            {
                // CONNECT_E_NOCONNECTION
                throw new COMException("No such connection point", unchecked((int)0x80040200));
            }

            ppCP = connectionPoint;
        }

        /// <summary>
        /// JaldeZa's provider releases its connection point with Marshal.ReleaseComObject after the last
        /// handler is removed, which throws ArgumentException for this managed one after Unadvise has
        /// run; the provider stays usable for later handlers.
        /// </summary>
        private static void Remove(Action remove)
        {
            try
            {
                remove();
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>Reads multipart parts (headers with Content-Length, then the document) until stopped or the stream ends.</summary>
        private void Read(Stream stream)
        {
            try
            {
                while (true)
                {
                    var length = -1;
                    string line;
                    while ((line = ReadLine(stream)) != string.Empty)
                    {
                        if (line == null)
                        {
                            throw new EndOfStreamException();
                        }

                        if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        {
                            length = int.Parse(line.Substring(15).Trim());
                        }
                    }

                    if (length < 0)
                    {
                        continue;
                    }

                    var document = new byte[length];
                    for (var read = 0; read < length;)
                    {
                        var n = stream.Read(document, read, length - read);
                        if (n <= 0)
                        {
                            throw new EndOfStreamException();
                        }

                        read += n;
                    }

                    var time = (ulong)(DateTime.UtcNow - connectedAt).Ticks;
                    foreach (var sink in connectionPoint.Sinks())
                    {
                        sink.OnMetaDataSample(
                            cookie,
                            (int)AMP_VIDEO_SAMPLE_TYPE.AMP_VST_METADATA_ONVIF,
                            (int)(AMP_SAMPLE.AMP_S_STARTTIMEVALID | AMP_SAMPLE.AMP_S_STOPTIMEVALID),
                            time,
                            time,
                            Encoding.UTF8.GetString(document));
                    }
                }
            }
            catch (Exception exception) when (exception is IOException || exception is WebException || exception is ObjectDisposedException)
            {
                if (!stopping)
                {
                    var error = exception is EndOfStreamException ? AMP_ERROR.AMP_E_END_OF_STREAM : AMP_ERROR.AMP_E_NET_PROBLEMS;
                    foreach (var sink in connectionPoint.Sinks())
                    {
                        sink.OnError((int)error);
                    }
                }
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    return line.ToString().TrimEnd('\r');
                }

                line.Append((char)b);
            }

            return line.Length > 0 ? line.ToString() : null;
        }

        /// <summary>The IRalbeRenEvents connection point: keeps the advised sinks by cookie.</summary>
        private sealed class SinkConnectionPoint : IConnectionPoint
        {
            private readonly IConnectionPointContainer container;
            private readonly Dictionary<int, IRalbeRenEvents> sinks = new Dictionary<int, IRalbeRenEvents>();
            private int lastSinkCookie;

            public SinkConnectionPoint(IConnectionPointContainer container)
            {
                this.container = container;
            }

            public List<IRalbeRenEvents> Sinks()
            {
                lock (sinks)
                {
                    return new List<IRalbeRenEvents>(sinks.Values);
                }
            }

            public void GetConnectionInterface(out Guid pIID)
            {
                pIID = typeof(IRalbeRenEvents).GUID;
            }

            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
            {
                ppCPC = container;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                lock (sinks)
                {
                    pdwCookie = ++lastSinkCookie;
                    sinks.Add(pdwCookie, (IRalbeRenEvents)pUnkSink);
                }
            }

            public void Unadvise(int dwCookie)
            {
                lock (sinks)
                {
                    sinks.Remove(dwCookie);
                }
            }

            public void EnumConnections(out IEnumConnections ppEnum)
            {
                throw new NotImplementedException();
            }
        }
    }
}
