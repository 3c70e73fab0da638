/*
 * Draws a pie-shaped sector from an origin toward Direction, optionally mirrored to the opposite
 * side, and hit-tests the mouse against it. Drawing and hit testing share GetPieRadius and the
 * same cartesian direction, so the drawn area and the hit area match. MouseMove tests only a
 * visible forbidden-style sector and shows the No cursor on a hit. It leaves the result in
 * isInside for IsForbiddenPosition.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    internal class SectorPrimitive : MapPrimitive
    {
        /// <summary>
        /// Last IsInside result, updated by MouseMove only while the sector is visible and
        /// forbidden-style.
        /// </summary>
        private bool isInside;

        public MapPoint Origin { get; set; }
        public override bool Visible { get; set; } = true;
        public double Direction { get; set; }
        public double SectorAngle { get; set; } = 10;
        public double SectorRangeMeters { get; set; }
        public bool IsDouble { get; set; }
        public bool IsForbiddenStyle { get; set; }

        public bool IsForbiddenPosition
        {
            get { return IsForbiddenStyle && Visible && isInside; }
        }

        public override void DrawMe(Graphics g, Rectangle destRectangle)
        {
            if (Map == null || Origin == null || !Visible)
                return;

            var pieRadius = GetPieRadius(destRectangle);
            // A range too small to reach one pixel truncates to zero and skips drawing.
            if (pieRadius <= 0)
                return;

            var pieOrigin = CalculateMapPointInDestRect(Origin, destRectangle);
            var cartesianDirection = AngleHelper.GetCartesianAngle(Direction);

            DrawPie(g, pieOrigin, cartesianDirection, pieRadius, SectorAngle);
            if (IsDouble)
                DrawPie(g, pieOrigin, cartesianDirection + 180, pieRadius, SectorAngle);
        }

        public override bool MouseMove(Point point, Rectangle destRectangle, out Cursor cursor)
        {
            if (Visible && IsForbiddenStyle && IsInside(point, destRectangle))
            {
                cursor = Cursors.No;
                return true;
            }

            return base.MouseMove(point, destRectangle, out cursor);
        }

        protected bool IsInside(Point point, Rectangle destRectangle)
        {
            var distance = CalculateDistance(point, destRectangle);
            var angle = CalculateAngleFromOrigin(point, destRectangle);
            var cartesianDirection = AngleHelper.GetCartesianAngle(Direction);

            // The difference lies in 0..180, so the offset from the opposite direction is 180
            // minus it: with SectorAngle 10 and a difference of 177 that offset is 3, inside the
            // mirrored pie.
            var angleFromDirection = Math.Abs(CalculateBestAngleDiff(angle, cartesianDirection));
            var halfSectorAngle = SectorAngle / 2;
            var oppositeSectorAngle = 180 - angleFromDirection;

            // Outside if too far, or if beyond half the angle from the direction and, for a double
            // sector, also beyond half from the opposite direction.
            if ((angleFromDirection > halfSectorAngle && (!IsDouble || oppositeSectorAngle > halfSectorAngle)) ||
                distance > GetPieRadius(destRectangle))
            {
                isInside = false;
                return false;
            }

            isInside = true;
            return true;
        }

        protected double CalculateAngleFromOrigin(Point point, Rectangle destRectangle)
        {
            Point pointFromOrigin = CalculateMapPointInDestRect(Origin, destRectangle);
            // With Y growing downward, Atan2 gives degrees in -180..180 clockwise from the x axis,
            // matching the GDI+ pie angles.
            return AngleHelper.RadianToDegree(Math.Atan2(point.Y - pointFromOrigin.Y, point.X - pointFromOrigin.X));
        }

        protected int GetPieRadius(Rectangle destRectangle)
        {
            // Range 500, scale 2, destination width 800 and map width 1000 give 500/2*800/1000 =
            // 200 pixels, which is then capped at the destination width.
            var radius = (int)(SectorRangeMeters / Map.Scale * destRectangle.Width / Map.Width);
            return Math.Min(destRectangle.Width, radius);
        }

        private double CalculateDistance(Point point, Rectangle destRectangle)
        {
            Point pointFromOrigin = CalculateMapPointInDestRect(Origin, destRectangle);
            var mapPoint = new MapPoint(point.X - pointFromOrigin.X, point.Y - pointFromOrigin.Y, -1);
            return Math.Sqrt(mapPoint.X * mapPoint.X + mapPoint.Y * mapPoint.Y);
        }

        private static double CalculateBestAngleDiff(double angle1, double angle2)
        {
            // Wraps into -180..180: 350 minus 10 is 340, which becomes -20.
            var angleDiff = angle1 - angle2;
            if (Math.Abs(angleDiff) > 180)
                angleDiff += angleDiff > 0 ? -360 : 360;
            return angleDiff;
        }

        private void DrawPie(Graphics g, Point origin, double cartesianDirection, int radius, double angle)
        {
            Color pieColor = Color.FromArgb(127, TelvonexColors.Grey3);
            // The brush and pen are created per call and disposed at the end.
            Brush pieBrush = IsForbiddenStyle ? new HatchBrush(HatchStyle.DiagonalCross, Color.Black, pieColor) : new SolidBrush(pieColor);

            Pen borderPen = IsForbiddenStyle ? new Pen(TelvonexColors.Red, 3) : new Pen(TelvonexColors.Yellow4, 3);

            // GDI+ angles run clockwise from the x direction, so the sweep starts half the sector
            // angle before the direction.
            g.FillPie(pieBrush, origin.X - radius, origin.Y - radius, 2 * radius, 2 * radius,
                (float)(cartesianDirection - angle / 2), (float)angle);
            g.DrawPie(borderPen, origin.X - radius, origin.Y - radius, 2 * radius, 2 * radius,
                (float)(cartesianDirection - angle / 2), (float)angle);
            pieBrush.Dispose();
            borderPen.Dispose();
        }
    }
}
