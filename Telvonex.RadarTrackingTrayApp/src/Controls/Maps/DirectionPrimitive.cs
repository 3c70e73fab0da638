/*
 * Draws a direction indicator on a map that the user can drag to rotate. It draws the base sector,
 * then a dotted arrow, a crossbar, two short marks labelled with an angle, and a small circle at
 * the origin. MouseDown inside the shape records the pointer angle and the current Direction.
 * MouseMove then turns Direction by how far the pointer has rotated since the press, and MouseUp
 * ends the drag. The three calls share the isMooving flag and the two start values, so they only
 * work in that order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    internal class DirectionPrimitive : SectorPrimitive
    {
        #region fields 

        /// <summary>
        /// Set by a MouseDown inside the shape and cleared by MouseUp; while it is true, MouseMove
        /// rotates the direction instead of only hit-testing.
        /// </summary>
        private bool isMooving;
        /// <summary>
        /// Pointer angle around the origin and the Direction value, both captured at MouseDown;
        /// MouseMove adds the pointer's turn since then to moveStartDirection.
        /// </summary>
        private double moveStartAngle;
        private double moveStartDirection;

        /// <summary>
        /// Added to 90° to place the two short marks at ±115° from the arrow; the same number is
        /// printed as their label.
        /// </summary>
        private readonly int angleAdjustment = 25;

        #endregion fields  

        #region public methods 

        /// <summary>
        /// Starts as a 120° sector with zero range, pointing at direction 0.
        /// </summary>
        public DirectionPrimitive()
        {
            SectorAngle = 120;
            SectorRangeMeters = 0;
            Direction = 0;
        }

        // Set a default direction for new objects.
        public void SetDefaultDirection()
        {
            // Acts only when a map is set and Direction is still 0, so a direction set earlier is
            // kept. Example: on a 1000×800 map, an origin at (100, 600) lies left of 200 and gets
            // 90. An origin at (500, 300) is in the middle band and the upper half, so it gets
            // 180.
            if (Map != null && Direction == 0)
            {
                if (Origin.X < 0.2 * Map.Width)
                    Direction = 90;
                else if (Origin.X > 0.8 * Map.Width)
                    Direction = -90;
                else if (Origin.Y < 0.5 * Map.Height)
                    Direction = 180;
                else
                    Direction = 0;
            }
        }

        public override void DrawMe(Graphics g, Rectangle destRectangle)
        {
            if (Map != null && Origin != null)
            {
                base.DrawMe(g, destRectangle);

                int radius = GetPieRadius(destRectangle);
                Point center = CalculateMapPointInDestRect(Origin, destRectangle);
                double angleRadians = AngleHelper.DegreeToRadian(AngleHelper.GetCartesianAngle(Direction));
                double cosAngle = Math.Cos(angleRadians);
                double sinAngle = Math.Sin(angleRadians);

                // The arrow runs from the origin out to the pie radius. The crossbar passes
                // through the origin perpendicular to the arrow: the offset (sin, −cos) is the
                // direction turned by −90°, and each side reaches 0.2 of the radius.
                Point endPoint = new Point((int)(center.X + radius * cosAngle), (int)(center.Y + radius * sinAngle));
                Point sidePoint1 = new Point((int)(center.X + 0.2 * radius * sinAngle), (int)(center.Y - 0.2 * radius * cosAngle));
                Point sidePoint2 = new Point((int)(center.X - 0.2 * radius * sinAngle), (int)(center.Y + 0.2 * radius * cosAngle));

                // Calculate the angle adjustment points.
                int angleDegrees = 90 + angleAdjustment;
                // The marks lie at the arrow angle −115° and +115°, each a quarter of the radius
                // long; an arrow at 0 rad gives marks at −115° and +115°.
                double angle = AngleHelper.DegreeToRadian(-angleDegrees);
                Point angleIndicationPoint1 = new Point((int)(center.X + 0.25 * radius * Math.Cos(angleRadians + angle)),
                    (int)(center.Y + 0.25 * radius * Math.Sin(angleRadians + angle)));

                angle = AngleHelper.DegreeToRadian(angleDegrees);
                Point angleIndicationPoint2 = new Point((int)(center.X + 0.25 * radius * Math.Cos(angleRadians + angle)),
                    (int)(center.Y + 0.25 * radius * Math.Sin(angleRadians + angle)));

                g.SmoothingMode = SmoothingMode.HighQuality;
                // One dotted white 2-pixel pen draws all four lines and is disposed right after
                // them.
                Pen pen = new Pen(Color.White, 2);
                pen.DashStyle = DashStyle.Dot;
                g.DrawLine(pen, center, endPoint);
                g.DrawLine(pen, sidePoint1, sidePoint2);
                g.DrawLine(pen, center, angleIndicationPoint1);
                g.DrawLine(pen, center, angleIndicationPoint2);
                pen.Dispose();

                // The label goes beside whichever mark lies further right on screen; when both
                // have the same X, the second mark is used.
                if (angleIndicationPoint1.X > angleIndicationPoint2.X)
                    DrawText(g, String.Format("{0}°", angleAdjustment), angleIndicationPoint1);
                else
                    DrawText(g, String.Format("{0}°", angleAdjustment), angleIndicationPoint2);

                using SimpleMapPrimitive centerPrimitive =
                    new SimpleMapPrimitive(Shape.Circle, 8, Color.White, Color.Black) { Map = Map, Location = Origin };
                // A temporary 8-pixel circle is drawn over the line ends to mark the origin; the
                // using declaration disposes it when the block ends.
                centerPrimitive.DrawMe(g, destRectangle);
            }
        }

        /// <summary>
        /// While dragging, the direction follows how far the pointer's angle has turned since the
        /// press, not its absolute angle, so grabbing beside the arrow causes no jump.
        /// </summary>
        public override bool MouseMove(Point point, Rectangle destRectangle, out Cursor cursor)
        {
            if (isMooving)
            {
                double newAngle = CalculateAngleFromOrigin(point, destRectangle);
                // Example: pressed at a pointer angle of 30° with Direction 10; the pointer is now
                // at 50°, so the change is 20 and Direction becomes 30.
                double angleChange = newAngle - moveStartAngle;
                
                Direction = NormalizeAngle(moveStartDirection + angleChange);
                
                cursor = Cursors.Hand;
                return true;
            }
            else if (IsInside(point, destRectangle))
            {
                // When no drag is running, a hover inside the shape still returns true with the
                // hand cursor; outside the shape it returns false with the default cursor.
                cursor = Cursors.Hand;
                return true;
            }

            cursor = Cursors.Default;
            return false;
        }

        public override bool MouseDown(Point point, Rectangle destRectangle)
        {
            // Only a press inside the shape starts a drag. Capturing both values here is what lets
            // MouseMove apply a relative turn.
            if (IsInside(point, destRectangle))
            {
                moveStartAngle = CalculateAngleFromOrigin(point, destRectangle);
                moveStartDirection = Direction;
                isMooving = true;
                return true;
            }
            return false;
        }

        public override bool MouseUp()
        {
            // Returns true only when a drag was in progress, so a release that did not follow a
            // drag on this primitive reports false.
            if (isMooving)
            {
                isMooving = false;
                return true;
            }
            return false;
        }

        #endregion public methods 

        #region private methods

        /// <summary>
        /// Wraps by at most one turn: 200 becomes −160 and −190 becomes 170, while exactly 180 or
        /// −180 is left unchanged.
        /// </summary>
        private double NormalizeAngle(double degrees)
        {
            if (degrees > 180)
                degrees -= 360;
            else if (degrees < -180)
                degrees += 360;
            return degrees;
        }

        #endregion private methods 
    }
}
