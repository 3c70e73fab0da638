// Stand-in for a security radar: simulated objects moving in its field, the analytics
// configuration (control.cgi), radar image calibration (radarimage.cgi, uploadradarimage.cgi),
// embedded autotracking (radar-autotracking.cgi), schedules (/vapix/services), the radar image as
// video and the analytics metadata stream, which with event=on also carries each schedule's state
// (active inside its daily time window on the radar's clock) as an event.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace DeviceStandIn
{
    public class StandInRadar : StandInDevice
    {
        private const double FieldAngle = 60;
        private const double MaxRange = 55;
        private readonly object stateLock = new object();
        private readonly List<RadarObject> objects = new List<RadarObject>
        {
            new RadarObject { Id = 1, Type = "Human", X = -10, Y = 20, Vx = 1.2, Vy = 0.6, Size = 0.5 },
            new RadarObject { Id = 2, Type = "Vehicle", X = 15, Y = 35, Vx = -6, Vy = -2, Size = 4.2 },
        };

        private Timer motion;
        private double radarX = 0.5;
        private double radarY = 0.5;
        private byte[] radarImage;

        public StandInRadar(int port, string serialNumber, string model)
            : base(port, serialNumber, model)
        {
            Parameters["Properties.Image.Resolution"] = "1000x1000,500x500";
            Parameters["Properties.Radar.Radar"] = "yes";
            Parameters["ImageSource.I0.Type"] = "Radar";
        }

        /// <summary>When set, the radar answers only the older /local/telvonex-rmd/ paths, as older firmware does.</summary>
        public bool LegacyPaths { get; set; }

        public string CalibrationState { get; set; } = "Calibrated";

        /// <summary>Height of the radar image in metres.</summary>
        public double ImageMetricSize { get; set; } = 120;

        public bool EmbeddedTrackingEnabled { get; set; } = true;

        /// <summary>An object (1 the human, 2 the vehicle) the radar no longer sees, as one that has left its field; 0 for none.</summary>
        public int HiddenObjectId { get; set; }

        /// <summary>Schedules answered to GetEventInstances, their states sent as events on the analytics stream.</summary>
        public List<RadarSchedule> Schedules { get; } = new List<RadarSchedule>
        {
            RadarSchedule.Parse("sched-1", "Office hours", "Mon,Tue,Wed,Thu,Fri/08:00-17:00"),
            RadarSchedule.Parse("sched-2", "Weekends", "Sat,Sun/00:00-24:00"),
        };

        /// <summary>The analytics configuration (profiles with their filters and triggers) that getConfiguration returns.</summary>
        public JObject AnalyticsConfiguration { get; set; } = JObject.Parse(
            "{'configurationStatus':0,'channels':[{'id':1,'active':true,'rotation':0}]," +
            "'profiles':[{'name':'Zone 1','uid':1,'channel':1," +
            "'filters':[{'type':'excludeArea','active':true,'data':[[0.5,0.5],[0.5,0.9],[0.9,0.9],[0.9,0.5]]}]," +
            "'triggers':[{'type':'includeArea','data':[[-0.9,-0.9],[-0.9,0.9],[0.9,0.9],[0.9,-0.9]]}," +
            "{'type':'crossline','data':[[-0.5,0.0],[0.5,0.0]]}]}]}");

        protected override void OnStart()
        {
            motion = new Timer(_ => Move(0.1), null, 100, 100);
        }

        public override void Stop()
        {
            motion?.Dispose();
            base.Stop();
        }

        protected override bool Handle(Request request, Stream stream)
        {
            var newPath = request.Path.StartsWith("/telvonex-cgi/radar/");
            var oldPath = request.Path.StartsWith("/local/telvonex-rmd/");
            if ((newPath && LegacyPaths) || (oldPath && !LegacyPaths))
            {
                return false;
            }

            switch (request.Path)
            {
                case "/telvonex-cgi/radar/control.cgi":
                case "/local/telvonex-rmd/control.cgi":
                    ReplyJson(stream, request, (method, p) => method == "getConfiguration" ? AnalyticsConfiguration : null);
                    return true;
                case "/telvonex-cgi/radar/radarimage.cgi":
                case "/local/telvonex-rmd/radarimage.fcgi":
                    ReplyJson(stream, request, RadarImage);
                    return true;
                case "/telvonex-cgi/radar/uploadradarimage.cgi":
                case "/local/telvonex-rmd/uploadradarimage.fcgi":
                    Upload(request);
                    Reply(stream, 200, "application/json", "{\"apiVersion\":\"1.0\",\"method\":\"uploadRadarImage\",\"data\":{}}");
                    return true;
                case "/telvonex-cgi/radar-autotracking.cgi":
                    ReplyJson(stream, request, EmbeddedTracking);
                    return true;
                case "/vapix/services":
                    ReplySchedules(stream, request);
                    return true;
                default:
                    return base.Handle(request, stream);
            }
        }

        protected override void DrawFrame(Graphics graphics, int width, int height)
        {
            byte[] image;
            double rx, ry, metres;
            List<RadarObject> snapshot;
            lock (stateLock)
            {
                image = radarImage;
                rx = radarX * width;
                ry = radarY * height;
                metres = ImageMetricSize;
                snapshot = objects.Where(o => o.Id != HiddenObjectId).Select(o => o.Copy()).ToList();
            }

            graphics.Clear(Color.FromArgb(20, 30, 20));
            if (image != null)
            {
                try
                {
                    using (var map = Image.FromStream(new MemoryStream(image)))
                    {
                        graphics.DrawImage(map, 0, 0, width, height);
                    }
                }
                catch (ArgumentException)
                {
                    // Not a picture System.Drawing reads; keep the plain background.
                }
            }

            var pixelsPerMetre = height / metres;
            var r = (float)(MaxRange * pixelsPerMetre);
            graphics.FillPie(new SolidBrush(Color.FromArgb(60, 0, 200, 0)), (float)rx - r, (float)ry - r, 2 * r, 2 * r, (float)(-90 - FieldAngle), (float)(2 * FieldAngle));
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(8, height / 50f)))
            {
                foreach (var o in snapshot)
                {
                    var x = (float)(rx + (o.X * pixelsPerMetre));
                    var y = (float)(ry - (o.Y * pixelsPerMetre));
                    graphics.FillEllipse(o.Type == "Human" ? Brushes.Orange : Brushes.Red, x - 6, y - 6, 12, 12);
                    graphics.DrawString($"{o.Id} {o.Type}", font, Brushes.White, x + 8, y - 8);
                }

                graphics.DrawString($"{Model} {SerialNumber} {DateTime.Now:HH:mm:ss.f}", font, Brushes.White, 5, 5);
            }
        }

        protected override Func<string> MetadataSource(Request request)
        {
            if (request["analytics"] != "polygon")
            {
                return null;
            }

            if (request["event"] != "on")
            {
                return AnalyticsDocument;
            }

            // Each schedule's state goes out at the stream's start and again whenever it changes,
            // one event document in place of an analytics frame.
            var sentStates = new Dictionary<string, bool>();
            return () =>
            {
                lock (stateLock)
                {
                    var now = DateTime.Now + ClockOffset;
                    var changed = Schedules.FirstOrDefault(s => !sentStates.TryGetValue(s.Id, out var active) || active != s.IsActive(now));
                    if (changed != null)
                    {
                        var operation = sentStates.ContainsKey(changed.Id) ? "Changed" : "Initialized";
                        sentStates[changed.Id] = changed.IsActive(now);
                        return EventDocument(changed.Id, sentStates[changed.Id], operation);
                    }
                }

                return AnalyticsDocument();
            };
        }

        /// <summary>A schedule's state in the ONVIF event layout, under the topic the schedules call lists it in.</summary>
        private static string EventDocument(string id, bool active, string operation)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tt:MetadataStream xmlns:tt=\"http://www.onvif.org/ver10/schema\"><tt:Event>" +
                "<wsnt:NotificationMessage xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\" xmlns:tnsaxis=\"http://www.telvonex.com/2009/event/topics\">" +
                "<wsnt:Topic Dialect=\"http://docs.oasis-open.org/wsn/t-1/TopicExpression/Simple\">tnsaxis:Recurring/Interval</wsnt:Topic>" +
                "<wsnt:Message><tt:Message UtcTime=\"{0:yyyy-MM-ddTHH:mm:ss.fffZ}\" PropertyOperation=\"{1}\">" +
                "<tt:Source><tt:SimpleItem Name=\"id\" Value=\"{2}\"/></tt:Source><tt:Key/>" +
                "<tt:Data><tt:SimpleItem Name=\"active\" Value=\"{3}\"/></tt:Data></tt:Message></wsnt:Message>" +
                "</wsnt:NotificationMessage></tt:Event></tt:MetadataStream>",
                DateTime.UtcNow,
                operation,
                Escape(id),
                active ? "1" : "0");
        }

        /// <summary>One analytics frame with every object, positions in the radar image's -1..1 space.</summary>
        private string AnalyticsDocument()
        {
            var text = new StringBuilder();
            var culture = CultureInfo.InvariantCulture;
            text.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tt:MetadataStream xmlns:tt=\"http://www.onvif.org/ver10/schema\"><tt:VideoAnalytics>");
            text.AppendFormat(culture, "<tt:Frame UtcTime=\"{0:yyyy-MM-ddTHH:mm:ss.fffZ}\">", DateTime.UtcNow);
            lock (stateLock)
            {
                var half = ImageMetricSize / 2;
                var sx = (2 * radarX) - 1;
                var sy = 1 - (2 * radarY);
                foreach (var o in objects.Where(o => o.Id != HiddenObjectId))
                {
                    var x = sx + (o.X / half);
                    var y = sy + (o.Y / half);
                    var d = o.Size / 2 / half;
                    text.AppendFormat(culture, "<tt:Object ObjectId=\"{0}\"><tt:Appearance><tt:Shape>", o.Id);
                    text.AppendFormat(culture, "<tt:BoundingBox left=\"{0}\" top=\"{1}\" right=\"{2}\" bottom=\"{3}\"/>", x - d, y + d, x + d, y - d);
                    text.AppendFormat(culture, "<tt:CenterOfGravity x=\"{0}\" y=\"{1}\"/>", x, y);
                    text.AppendFormat(culture, "<tt:Polygon><tt:Point x=\"{0}\" y=\"{1}\"/><tt:Point x=\"{2}\" y=\"{1}\"/><tt:Point x=\"{2}\" y=\"{3}\"/><tt:Point x=\"{0}\" y=\"{3}\"/></tt:Polygon></tt:Shape>", x - d, y + d, x + d, y - d);
                    text.AppendFormat(culture, "<tt:Class><tt:ClassCandidate><tt:Type>{0}</tt:Type><tt:Likelihood>0.8</tt:Likelihood></tt:ClassCandidate></tt:Class>", o.Type);
                    text.Append("<tt:Extension><axrt:RadarObjectInfo xmlns:axrt=\"http://www.telvonex.com/2017/radar/axrt\">");
                    text.AppendFormat(
                        culture,
                        "<axrt:PolarCoordinate angle=\"{0}\" range=\"{1}\"/><axrt:Velocity m-s=\"{2}\" angle=\"{3}\"/><axrt:Size m=\"{4}\"/>",
                        Degrees(Math.Atan2(o.X, o.Y)),
                        Math.Sqrt((o.X * o.X) + (o.Y * o.Y)),
                        Math.Sqrt((o.Vx * o.Vx) + (o.Vy * o.Vy)),
                        Degrees(Math.Atan2(o.Vx, o.Vy)),
                        o.Size);
                    text.Append("</axrt:RadarObjectInfo></tt:Extension></tt:Appearance></tt:Object>");
                }
            }

            text.Append("</tt:Frame></tt:VideoAnalytics></tt:MetadataStream>");
            return text.ToString();
        }

        private JToken RadarImage(string method, JObject parameters)
        {
            lock (stateLock)
            {
                switch (method)
                {
                    case "getCalibrationState":
                        return new JObject { ["value"] = CalibrationState };
                    case "getImageMetricSize":
                        return new JObject { ["value"] = ImageMetricSize };
                    case "setManualRadarPosition":
                        radarX = (double)parameters["x_pos"];
                        radarY = (double)parameters["y_pos"];
                        return new JObject();
                    case "setManualCalibrationPoint":
                        // The point lies "range" metres from the radar: that fixes the image's scale.
                        var distance = Math.Sqrt(Math.Pow((double)parameters["x_pos"] - radarX, 2) + Math.Pow((double)parameters["y_pos"] - radarY, 2));
                        if (distance > 0)
                        {
                            ImageMetricSize = (double)parameters["range"] / distance;
                        }

                        CalibrationState = "Calibrated";
                        return new JObject();
                    default:
                        return null;
                }
            }
        }

        private JToken EmbeddedTracking(string method, JObject parameters)
        {
            lock (stateLock)
            {
                switch (method)
                {
                    case "getTrackingEnabled":
                        return new JObject { ["value"] = EmbeddedTrackingEnabled };
                    case "setTrackingEnabled":
                        EmbeddedTrackingEnabled = (bool)parameters["value"];
                        return new JObject { ["value"] = EmbeddedTrackingEnabled };
                    default:
                        return null;
                }
            }
        }

        /// <summary>Keeps the bytes of the multipart field "file" as the radar image.</summary>
        private void Upload(Request request)
        {
            var boundary = "--" + request.Headers["Content-Type"].Split(new[] { "boundary=" }, StringSplitOptions.None)[1].Trim();
            var body = Encoding.GetEncoding("ISO-8859-1").GetString(request.Body);
            var part = body.Split(new[] { boundary }, StringSplitOptions.None).First(p => p.Contains("name=\"file\""));
            var content = part.Substring(part.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4);
            content = content.Substring(0, content.Length - 2);
            lock (stateLock)
            {
                radarImage = Encoding.GetEncoding("ISO-8859-1").GetBytes(content);
                CalibrationState = "Image_Uploaded";
            }
        }

        private void ReplySchedules(Stream stream, Request request)
        {
            // As a device does, a request that is not well-formed XML gets a fault.
            var body = Encoding.UTF8.GetString(request.Body);
            if (!body.Contains("GetEventInstances") || !IsWellFormedXml(body))
            {
                Reply(stream, 400, "application/soap+xml", "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://www.w3.org/2003/05/soap-envelope\"><SOAP-ENV:Body><SOAP-ENV:Fault/></SOAP-ENV:Body></SOAP-ENV:Envelope>");
                return;
            }

            var values = new StringBuilder();
            lock (stateLock)
            {
                foreach (var schedule in Schedules)
                {
                    values.Append($"<aev:Value aev:NiceName=\"{Escape(schedule.Name)}\">{Escape(schedule.Id)}</aev:Value>");
                }
            }

            Reply(
                stream,
                200,
                "application/soap+xml",
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://www.w3.org/2003/05/soap-envelope\" " +
                "xmlns:aev=\"http://www.telvonex.com/vapix/ws/event1\" xmlns:tnsaxis=\"http://www.telvonex.com/2009/event/topics\">" +
                "<SOAP-ENV:Body><aev:GetEventInstancesResponse><tnsaxis:Recurring><tnsaxis:Interval><aev:MessageInstance><aev:SourceInstance>" +
                "<aev:SimpleItemInstance Name=\"id\" Type=\"xsd:string\">" + values + "</aev:SimpleItemInstance>" +
                "</aev:SourceInstance></aev:MessageInstance></tnsaxis:Interval></tnsaxis:Recurring></aev:GetEventInstancesResponse></SOAP-ENV:Body></SOAP-ENV:Envelope>");
        }

        /// <summary>Moves every object on; one leaving the field turns back.</summary>
        private void Move(double seconds)
        {
            lock (stateLock)
            {
                foreach (var o in objects)
                {
                    var x = o.X + (o.Vx * seconds);
                    var y = o.Y + (o.Vy * seconds);
                    if (Math.Sqrt((x * x) + (y * y)) > MaxRange || y < 1 || Math.Abs(Degrees(Math.Atan2(x, y))) > FieldAngle)
                    {
                        o.Vx = -o.Vx;
                        o.Vy = -o.Vy;
                        continue;
                    }

                    o.X = x;
                    o.Y = y;
                }
            }
        }

        private static double Degrees(double radians) => radians * 180 / Math.PI;

        private static string Escape(string text) => System.Security.SecurityElement.Escape(text);

        private static bool IsWellFormedXml(string text)
        {
            try
            {
                new System.Xml.XmlDocument().LoadXml(text);
                return true;
            }
            catch (System.Xml.XmlException)
            {
                return false;
            }
        }

        private sealed class RadarObject
        {
            public int Id;
            public string Type;
            public double X;
            public double Y;
            public double Vx;
            public double Vy;
            public double Size;

            public RadarObject Copy() => (RadarObject)MemberwiseClone();
        }
    }

    /// <summary>A recurring schedule: active on the given weekdays from one time of day until another.</summary>
    public sealed class RadarSchedule
    {
        public string Id;
        public string Name;
        public List<DayOfWeek> Days;
        public TimeSpan From;
        public TimeSpan To;

        /// <summary>Reads a window such as "Mon,Tue,Wed,Thu,Fri/08:00-17:00" (days by their first letters, "24:00" for midnight at the end).</summary>
        public static RadarSchedule Parse(string id, string name, string window)
        {
            var parts = window.Split('/');
            var times = parts[1].Split('-').Select(t => t.Split(':')).Select(t => TimeSpan.FromMinutes((int.Parse(t[0], CultureInfo.InvariantCulture) * 60) + int.Parse(t[1], CultureInfo.InvariantCulture))).ToList();
            var days = parts[0].Split(',').Select(d => Enum.GetValues(typeof(DayOfWeek)).Cast<DayOfWeek>().First(w => w.ToString().StartsWith(d, StringComparison.OrdinalIgnoreCase))).ToList();
            return new RadarSchedule { Id = id, Name = name, Days = days, From = times[0], To = times[1] };
        }

        public bool IsActive(DateTime time) => Days.Contains(time.DayOfWeek) && time.TimeOfDay >= From && time.TimeOfDay < To;
    }
}
