/*
 * Adds PTZ camera control to the video panel. After the base class paints the frame and sets
 * DestRectangle, OnPaint draws a yellow crosshair and circle at the video centre when PTZ is
 * enabled, then raises OnPaintOverlays so other code can draw on top. A mouse click in PTZ mode
 * sends a PTZ command relative to the drawn video area. The PTZ control is created on first use
 * and rebuilt when the device serial number changes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    internal sealed class VideoPanelPtz : VideoPanel
    {
        private IPtzControl ptzControl;
        /// <summary>
        /// Holds the serial number the current ptzControl was built for, and InitPtzControl
        /// compares against it.
        /// </summary>
        private string ptzControlDeviceSerialNumber;

        public event PaintEventHandler OnPaintOverlays;

        public bool EnablePtzControl { get; set; }

        /// <summary>
        /// Reading this creates the control if needed, so TrackerUnit must already be set.
        /// </summary>
        public IPtzControl PtzControl
        {
            get
            {
                InitPtzControl();
                return ptzControl;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Must run first because it sets DestRectangle from the current image, and everything
            // below reads it.
            base.OnPaint(e);

            // Overlays are drawn only once a video area exists, since they are placed relative to
            // it.
            if (DestRectangle.Width <= 0)
                return;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            if (EnablePtzControl)
            {
                var pen = new Pen(TelvonexColors.Yellow4, 3);
                // Centre of the video area. For example, DestRectangle (0, 60, 640, 360) gives
                // (320, 240), with 10 px crosshair arms and a 120 px circle.
                var p1 = new Point(DestRectangle.Left + DestRectangle.Width / 2, DestRectangle.Top + DestRectangle.Height / 2);

                e.Graphics.DrawLine(pen, p1 - new Size(10, 0), p1 + new Size(10, 0));
                e.Graphics.DrawLine(pen, p1 - new Size(0, 10), p1 + new Size(0, 10));

                var pen2 = new Pen(TelvonexColors.Yellow4, 2);

                e.Graphics.DrawEllipse(pen2, new Rectangle(p1 - new Size(60, 60), new Size(120, 120)));
                pen.Dispose();
                pen2.Dispose();
            }

            // Handlers get the same Graphics, so they draw above the frame and crosshair.
            OnPaintOverlays?.Invoke(this, e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (EnablePtzControl)
            {
                Cursor.Current = Cursors.Cross;
            }
            else
            {
                // Resets the cursor only when it is the cross, so other cursors are left alone.
                if (Cursor.Current == Cursors.Cross)
                    Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The coordinates are made relative to the drawn video area so the PTZ target ignores
        /// letterbox bars.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (!EnablePtzControl)
                return;

            InitPtzControl();

            // For example, a click at (330, 250) with DestRectangle (0, 60, 640, 360) sends (330,
            // 190) within 640x360.
            ptzControl.SetRelativePtz(
                e.X - DestRectangle.Left,
                e.Y - DestRectangle.Top,
                DestRectangle.Width, DestRectangle.Height);
        }

        /// <summary>
        /// Recreates the PTZ control whenever the tracker unit's device serial number changes, so
        /// commands go to the right camera.
        /// </summary>
        private void InitPtzControl()
        {
            if (ptzControl != null &&
                TrackerUnit.Device.SerialNumber == ptzControlDeviceSerialNumber)
                return;

            ptzControl = new PtzControl(TrackerUnit);
            ptzControlDeviceSerialNumber = TrackerUnit.Device.SerialNumber;
        }
    }
}
