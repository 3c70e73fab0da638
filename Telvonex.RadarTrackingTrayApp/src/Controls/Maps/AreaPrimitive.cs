/*
 * Draws one map area from a list of map points, styled by its Type. The constructor picks a brush
 * and pen once. Each DrawMe projects the points into the destination rectangle and then either
 * fills and outlines a closed polygon or, for the crossline types, strokes an open line. Dispose
 * releases the brush and pen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    internal sealed class AreaPrimitive : MapPrimitive, IDisposable
    {
        private readonly IList<MapPoint> points;
        private readonly Brush brush;
        private readonly Pen pen;
        private readonly Type type;

        internal enum Type
        {
            Include,
            Exclude,
            LowPriority,
            DoubleCrossline,
            SingleCrossline
        }

        public AreaPrimitive(IList<MapPoint> points, Type type)
        {
            this.points = points;
            this.type = type;
            pen = new Pen(Color.Black);

            switch (type)
            {
                case Type.Include:
                    brush = new SolidBrush(Color.FromArgb(80, TelvonexColors.Yellow4));
                    break;
                case Type.LowPriority:
                    brush = new SolidBrush(Color.FromArgb(40, TelvonexColors.Yellow4));
                    // GDI+ scales the 2,2 pattern by pen width, giving 2-pixel dashes at width 1
                    // and 4-pixel dashes at width 2.
                    pen.DashStyle = DashStyle.Dash;
                    pen.DashPattern = new float[] { 2.0F, 2.0F };
                    break;
                case Type.Exclude:
                    // The transparent background lets the map show between the grey hatch lines.
                    brush = new HatchBrush(HatchStyle.DiagonalCross, TelvonexColors.Grey9, Color.Transparent);
                    break;
                case Type.DoubleCrossline:
                case Type.SingleCrossline:
                    brush = new SolidBrush(Color.FromArgb(40, TelvonexColors.Yellow4));
                    pen = new Pen(Color.FromArgb(255, TelvonexColors.Yellow4));
                    break;
                default:
                    // Reached only for values outside the enum, such as a cast integer.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        public override void DrawMe(Graphics g, Rectangle destRectangle)
        {
            if (Map == null)
                return;

            var drawPoints = points.Select(mapPoint => CalculateMapPointInDestRect(mapPoint, destRectangle)).ToList();
            // A 300-pixel-wide destination gets width 1, and an 800-pixel one gets width 2.
            pen.Width = destRectangle.Width < 400 ? 1 : 2;

            switch (type)
            {
                case Type.SingleCrossline:
                case Type.DoubleCrossline:
                    // Open line: n points give n-1 segments, and fewer than two points draw
                    // nothing.
                    for (int i = 0; i < drawPoints.Count - 1; i++)
                    {
                        g.DrawLine(pen, drawPoints[i], drawPoints[i + 1]);
                    }
                    break;
                default:
                    // The fill comes first so the outline is drawn on top.
                    g.FillPolygon(brush, drawPoints.ToArray());
                    g.DrawPolygon(pen, drawPoints.ToArray());
                    break;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            brush.Dispose();
            pen.Dispose();
        }
    }
}
