// Stand-in for a PTZ camera: ptz.cgi (absolute, relative and home moves, zoom, position query,
// info), video showing the current pan/tilt/zoom, and the PTZ status metadata stream.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    public class StandInCamera : StandInDevice
    {
        private const double MaxZoom = 9999;
        private readonly object ptzLock = new object();
        private double pan;
        private double tilt;
        private double zoom = 1;
        private bool moved = true;

        public StandInCamera(int port, string serialNumber, string model)
            : base(port, serialNumber, model)
        {
            Parameters["Properties.Image.Resolution"] = "1280x720,640x360";
            Parameters["Properties.PTZ.PTZ"] = "yes";
            Parameters["Properties.PTZ.DigitalPTZ"] = "no";
            Parameters["PTZ.Support.S1.ContinuousPan"] = "true";
            Parameters["PTZ.Support.S1.ContinuousTilt"] = "true";
            Parameters["PTZ.Support.S1.ContinuousZoom"] = "true";
            Parameters["PTZ.Limit.L1.MinFieldAngle"] = "25";
            Parameters["PTZ.Limit.L1.MaxFieldAngle"] = "600";
            Parameters["PTZ.Various.V1.CtlQueueing"] = "false";
            Parameters["PTZ.Various.V1.ProportionalSpeedEnabled"] = "true";
            for (var i = 0; i < 3; i++)
            {
                Parameters[$"PTZ.UserCtlQueue.U{i}.UseCookie"] = "yes";
            }
        }

        /// <summary>Current pan, tilt (degrees) and zoom (1-9999) of the camera.</summary>
        public (double Pan, double Tilt, double Zoom) Position
        {
            get
            {
                lock (ptzLock)
                {
                    return (pan, tilt, zoom);
                }
            }
        }

        protected override bool Handle(Request request, Stream stream)
        {
            if (request.Path != "/telvonex-cgi/com/ptz.cgi")
            {
                return base.Handle(request, stream);
            }

            Reply(stream, 200, "text/plain", Ptz(request));
            return true;
        }

        protected override void DrawFrame(Graphics graphics, int width, int height)
        {
            var (p, t, z) = Position;
            graphics.Clear(Color.FromArgb(40, 60, 80));
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(8, height / 20f)))
            {
                graphics.DrawString($"{Model} {SerialNumber}\npan {p:0.00}  tilt {t:0.00}  zoom {z:0}\n{DateTime.Now:HH:mm:ss.f}", font, Brushes.White, 10, 10);
            }

            // A cross hair that shifts with pan and tilt, so a moving camera shows a moving picture.
            var x = (float)(((p % 360) + 360) % 360 / 360 * width);
            var y = (float)(-t / 90 * height);
            graphics.DrawLine(Pens.Yellow, x, 0, x, height);
            graphics.DrawLine(Pens.Yellow, 0, y, width, y);
        }

        protected override Func<string> MetadataSource(Request request)
        {
            if (request["ptz"] != "all")
            {
                return null;
            }

            return () =>
            {
                bool moving;
                var (p, t, z) = Position;
                lock (ptzLock)
                {
                    moving = moved;
                    moved = false;
                }

                var status = moving ? "MOVING" : "IDLE";
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<tt:MetadataStream xmlns:tt=\"http://www.onvif.org/ver10/schema\"><tt:PTZ><tt:PTZStatus>" +
                    "<tt:UtcTime>{0:yyyy-MM-ddTHH:mm:ss.fffZ}</tt:UtcTime><tt:Position>" +
                    "<tt:PanTilt x=\"{1}\" y=\"{2}\" space=\"degrees\"/><tt:Zoom x=\"{3}\" space=\"http://www.onvif.org/ver10/tptz/ZoomSpaces/PositionGenericSpace\"/></tt:Position>" +
                    "<tt:MoveStatus><tt:PanTilt>{4}</tt:PanTilt><tt:Zoom>{4}</tt:Zoom></tt:MoveStatus></tt:PTZStatus></tt:PTZ></tt:MetadataStream>",
                    DateTime.UtcNow,
                    p,
                    t,
                    z / MaxZoom,
                    status);
            };
        }

        /// <summary>Runs one ptz.cgi call; moves answer an empty body, as the product expects.</summary>
        private string Ptz(Request request)
        {
            if (request["query"] == "position")
            {
                var (p, t, z) = Position;
                return string.Format(CultureInfo.InvariantCulture, "pan={0}\ntilt={1}\nzoom={2}\n", p, t, z);
            }

            if (request["info"] == "1")
            {
                return "Available commands:\n" + string.Join("\n", new[]
                {
                    "pan=<float>", "tilt=<float>", "zoom=<int>", "move=home", "center=<int>,<int>",
                    "imagewidth=<int>", "imageheight=<int>", "proportionalspeed=on|off", "query=position", "info=1"
                }) + "\n";
            }

            lock (ptzLock)
            {
                if (request["move"] == "home")
                {
                    pan = tilt = 0;
                    zoom = 1;
                }

                if (request["proportionalspeed"] != null)
                {
                    lock (Parameters)
                    {
                        Parameters["PTZ.Various.V1.ProportionalSpeedEnabled"] = request["proportionalspeed"] == "on" ? "true" : "false";
                    }
                }

                if (request["center"] != null)
                {
                    // Turns the camera so the image point comes to the centre of the picture,
                    // using the field of view the current zoom gives.
                    var point = request["center"].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    var width = double.Parse(request["imagewidth"], CultureInfo.InvariantCulture);
                    var height = double.Parse(request["imageheight"], CultureInfo.InvariantCulture);
                    var fov = FieldOfView(zoom);
                    pan = Wrap(pan + ((point[0] / width) - 0.5) * fov);
                    tilt = Clamp(tilt - ((point[1] / height) - 0.5) * fov * height / width, -90, 0);
                }

                if (request["pan"] != null)
                {
                    pan = Wrap(double.Parse(request["pan"], CultureInfo.InvariantCulture));
                }

                if (request["tilt"] != null)
                {
                    tilt = Clamp(double.Parse(request["tilt"], CultureInfo.InvariantCulture), -90, 0);
                }

                if (request["zoom"] != null)
                {
                    zoom = Clamp(double.Parse(request["zoom"], CultureInfo.InvariantCulture), 0, MaxZoom);
                }

                moved = true;
            }

            return string.Empty;
        }

        /// <summary>Horizontal field of view in degrees at a zoom step (the inverse of the product's zoom formula).</summary>
        private double FieldOfView(double zoomStep)
        {
            double min, max;
            lock (Parameters)
            {
                min = double.Parse(Parameters["PTZ.Limit.L1.MinFieldAngle"], CultureInfo.InvariantCulture) / 10;
                max = double.Parse(Parameters["PTZ.Limit.L1.MaxFieldAngle"], CultureInfo.InvariantCulture) / 10;
            }

            return max / (1 + (zoomStep * ((max / min) - 1) / MaxZoom));
        }

        private static double Wrap(double angle) => angle > 180 ? angle - 360 : angle <= -180 ? angle + 360 : angle;

        private static double Clamp(double value, double min, double max) => Math.Max(min, Math.Min(max, value));
    }
}
