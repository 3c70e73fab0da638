/*
 * Draws a measuring ruler over a map: two draggable circular handles joined by a shadowed white
 * line and labelled with their distance in metres or feet. The distance is the handles' separation
 * in map units times Scale. Scale comes from the map when one is assigned, and ChangeScale can
 * recalibrate it. Mouse events go first to the first handle, then to the second, and stop at
 * whichever handle claims them. The ruler creates its pens and handles and frees them in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    internal class MapRuler : MapPrimitive, IDisposable
    {
        #region constants 

        /// <summary>
        /// Converts the metre reading for the imperial label; for example, 10 m is shown as 33 ft.
        /// </summary>
        private const double FeetPerMeter = 3.280839895;

        #endregion constants 

        #region fields 

        private readonly Pen pen;
        private readonly Pen shadowPen;
        private readonly SimpleMapPrimitive point1;
        private readonly SimpleMapPrimitive point2;

        #endregion fields  

        #region public methods 

        public MapRuler()
        {
            point1 = new SimpleMapPrimitive(Shape.Circle, 12, Color.White, TelvonexColors.Green);
            point2 = new SimpleMapPrimitive(Shape.Circle, 12, Color.White, TelvonexColors.Green);

            pen = new Pen(Color.White, 2);
            shadowPen = new Pen(TelvonexColors.Grey9, 2);
        }

        /// <summary>
        /// Multiplies the handle separation in map units to give the metre figure that is
        /// displayed.
        /// </summary>
        public double Scale { get; set; }
        public bool UseImperialUnits { get; set; }

        public override Map Map
        {
            get { return base.Map; }
            set
            {
                base.Map = value;

                // Map must not be null at this point, because the setter reads its scale and size
                // right after assigning it. A map scale of zero falls back to 0.1 so the reading
                // is not always zero.
                if (Map.Scale != 0)
                    Scale = Map.Scale;
                else
                {
                    // Use something suitable ...
                    Scale = 0.1;
                }

                point1.Map = value;
                point2.Map = value;

                // Every map assignment resets both handles to 40% and 60% of the width, at 20% of
                // the height; a 1000×500 map puts them at (400,100) and (600,100).
                point1.Location = new MapPoint((int)(0.4 * Map.Width), (int)(0.2 * Map.Height));
                point2.Location = new MapPoint((int)(0.6 * Map.Width), (int)(0.2 * Map.Height));
            }
        }

        public void ChangeScale(double factor)
        {
            // Multiplies the current reading by factor and rounds it: to whole units from 20, to
            // halves from 10, and to tenths below that. Scale is then recomputed so the same
            // handle separation shows exactly that rounded value. Example: handles 200 apart with
            // Scale 0.1 read 20; a factor of 0.57 gives 11.4, which rounds to 11.5, so Scale
            // becomes 0.0575.
            double distance = Scale * CalculateDistance(point1.Location, point2.Location);
            double newDistance = factor * distance;
            
            if (newDistance >= 20)
                newDistance = Math.Round(newDistance, MidpointRounding.AwayFromZero);
            else if (newDistance >= 10)
                newDistance = Math.Round(2 * newDistance, MidpointRounding.AwayFromZero) / 2;
            else
                newDistance = Math.Round(10 * newDistance, MidpointRounding.AwayFromZero) / 10;

            Scale = newDistance / CalculateDistance(point1.Location, point2.Location);
        }

        public override void DrawMe(Graphics g, Rectangle destRectangle)
        {
            if (Map != null)
            {
                Point destPoint1 = CalculateMapPointInDestRect(point1.Location, destRectangle);
                Point destPoint2 = CalculateMapPointInDestRect(point2.Location, destRectangle);

                g.SmoothingMode = SmoothingMode.HighQuality;
                // The shadow is drawn first in grey, one pixel down and to the right; the local
                // points are then moved back and the white line is drawn over it.
                destPoint1.Offset(1, 1);
                destPoint2.Offset(1, 1);
                g.DrawLine(shadowPen, destPoint1, destPoint2);
                destPoint1.Offset(-1, -1);
                destPoint2.Offset(-1, -1);
                g.DrawLine(pen, destPoint1, destPoint2);

                string text;
                double distance = Scale * CalculateDistance(point1.Location, point2.Location);
                if (UseImperialUnits)
                    text = String.Format("{0:0} ft", FeetPerMeter * distance);
                else
                    text = String.Format("{0:0.0} m", distance);

                // Only the handle further right on screen carries the label, and the other
                // handle's text is cleared; when both have the same X, point2 gets the label.
                if (destPoint1.X > destPoint2.X)
                {
                    point1.Text = text;
                    point2.Text = null;
                }
                else
                {
                    point1.Text = null;
                    point2.Text = text;
                }

                // The handles are drawn after the lines so they sit on top of them.
                point1.DrawMe(g, destRectangle);
                point2.DrawMe(g, destRectangle);
            }
        }

        public override bool MouseMove(Point point, Rectangle destRectangle, out Cursor cursor)
        {
            // point1 gets the first chance at each event, so overlapping handles resolve to
            // point1. When both handles decline, cursor keeps the value that point2 set.
            if (point1.MouseMove(point, destRectangle, out cursor))
                return true;
            if (point2.MouseMove(point, destRectangle, out cursor))
                return true;
            return false;
        }

        public override bool MouseDown(Point point, Rectangle destRectangle)
        {
            if (point1.MouseDown(point, destRectangle))
                return true;
            if (point2.MouseDown(point, destRectangle))
                return true;
            return false;
        }

        public override bool MouseUp()
        {
            if (point1.MouseUp())
                return true;
            if (point2.MouseUp())
                return true;
            return false;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion public methods 

        #region private methods 

        /// <summary>
        /// Releases both pens and both handles; when disposing is false, nothing is freed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                pen.Dispose();
                shadowPen.Dispose();
                point1.Dispose();
                point2.Dispose();
            }
        }

        /// <summary>
        /// Straight-line separation in map units; for example, (400,100) and (600,100) give 200.
        /// </summary>
        private double CalculateDistance(MapPoint point1, MapPoint point2)
        {
            MapPoint v = new MapPoint(point2.X - point1.X, point2.Y - point1.Y);
            return Math.Sqrt(v.X * v.X + v.Y * v.Y);
        }

        #endregion private methods 
    }
}
