/*
 * Draws one draggable marker at a map location: a filled and outlined circle or square of fixed
 * pixel size, with a text label above it. MouseDown starts a drag when the press lands on the
 * marker. MouseMove then moves Location to the pointer or, when not dragging, shows a hand cursor
 * while hovering, and MouseUp ends the drag. isMoving carries that state between the calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    internal sealed class SimpleMapPrimitive : MapPrimitive, IDisposable
    {
        private readonly Shape shape;
        private readonly int size;
        private readonly Pen pen;
        private readonly Brush brush;
        private bool isMoving;

        public SimpleMapPrimitive(Shape primitiveShape, int primitiveSize, Color lineColor, Color fillColor, string text = "")
        {
            shape = primitiveShape;
            size = primitiveSize;
            Text = text;
            pen = new Pen(lineColor, 3);
            brush = new SolidBrush(fillColor);
            Movable = true;
        }

        public override bool Visible
        {
            // Reports only whether Location is set; assigned values go to the base property.
            get { return Location != null; }
            set { base.Visible = value; }
        }

        public override bool Movable { get; set; }
        public MapPoint Location { get; set; }
        public string Text { get; set; }

        public override void DrawMe(Graphics g, Rectangle destRectangle)
        {
            if (Map == null)
                return;

            var drawPoint = CalculateMapPointInDestRect(Location, destRectangle);
            // A square of side size centred on the drawn point: size 20 at (100,50) spans x 90 to
            // 110 and y 40 to 60.
            var drawRectangle = new Rectangle(drawPoint.X - size / 2, drawPoint.Y - size / 2, size, size);

            switch (shape)
            {
                case Shape.Circle:
                    g.FillEllipse(brush, drawRectangle);
                    g.DrawEllipse(pen, drawRectangle);
                    break;

                case Shape.Square:
                    g.FillRectangle(brush, drawRectangle);
                    g.DrawRectangle(pen, drawRectangle);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The label sits 28 pixels above the marker centre.
            DrawText(g, Text, new Point(drawPoint.X, drawPoint.Y - 28));
        }

        public override bool MouseMove(Point point, Rectangle destRectangle, out Cursor cursor)
        {
            if (Movable)
            {
                if (isMoving)
                {
                    cursor = Cursors.Hand;
                    // The pointer is converted back to a map point and passed through
                    // ValidateLocation before it is kept.
                    Location = CalculateDrawPointInDestRect(point, destRectangle);
                    Location = ValidateLocation(Location);
                    return true;
                }

                if (IsOver(point, destRectangle))
                {
                    cursor = Cursors.Hand;
                    return true;
                }
            }

            // Reached when the marker is not movable, or when it is neither being dragged nor
            // under the pointer.
            cursor = Cursors.Default;
            return false;
        }

        public override bool MouseDown(Point point, Rectangle destRectangle)
        {
            if (!Movable || !IsOver(point, destRectangle))
                return false;

            isMoving = true;
            return true;
        }

        public override bool MouseUp()
        {
            // True only for the release that ends a drag this marker started.
            if (!isMoving)
                return false;

            isMoving = false;
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            pen.Dispose();
            brush.Dispose();
        }

        private bool IsOver(Point point, Rectangle destRectangle)
        {
            var drawPoint = CalculateMapPointInDestRect(Location, destRectangle);
            var drawRectangle = new Rectangle(drawPoint.X - size / 2, drawPoint.Y - size / 2, size, size);
            // Uses the same rectangle as DrawMe; Contains excludes the right and bottom edges, so
            // x 110 in the example above is a miss.
            return drawRectangle.Contains(point);
        }
    }
}
