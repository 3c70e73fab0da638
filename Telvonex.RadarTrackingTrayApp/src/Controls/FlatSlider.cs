/*
 * Draws a horizontal slider that holds a fraction from 0 to 1 as a thin channel, filled from the
 * left up to a round thumb, and lets the user set that fraction with the mouse. A mouse press
 * starts a drag, and each move and the release map the pointer's X to a fraction and assign it to
 * Value. Value clamps the fraction, repaints and raises OnValueChanged. The inverted flag mirrors
 * both the drawing and the pointer mapping, so 0 sits at the right.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    /// <summary>
    /// A flat slider control to help deal with clipping when scaling with DPI
    /// </summary>

    internal sealed class FlatSlider : Control
    {
        /// <summary>
        /// Channel height in pixels. DrawChannel shrinks the control's height to this band around
        /// the middle, so Height 17 inflates by -7 and leaves a 3-pixel band at Y 7, but it never
        /// grows a shorter control.
        /// </summary>
        private const int ChannelThickness = 3;
        /// <summary>
        /// The thumb is a circle twice this size, and its centre travels between this many pixels
        /// from each side.
        /// </summary>
        private const int ThumbRadius = 7;

        private double value = 0.5;

        private bool isInverted = false;
        private bool isDragging = false;

        public FlatSlider()
        {

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public event EventHandler OnValueChanged;

        public double Value
        {
            get { return value; }
            set
            {
                double oldValue = this.value;
                // Clamps out-of-range input, so setting 1.3 stores 1. The event below fires only
                // when the stored value moves by more than 0.0001, so setting the same value
                // again, or another value that clamps to it, raises nothing.
                this.value = Math.Min(1, Math.Max(0, value));
                Invalidate();

                if (Math.Abs(this.value - oldValue) > 0.0001)
                {
                    OnValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void SetSliderInverted(bool inverted)
        {
            isInverted = inverted;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rectangle = new Rectangle(0, 0, Bounds.Width, Bounds.Height);

            e.Graphics.FillRectangle(new SolidBrush(BackColor), rectangle);

            DrawChannel(e.Graphics, rectangle);
            DrawThumb(e.Graphics, rectangle);
        }
        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled)
            {
                Focus();

                Rectangle thumbRect = GetThumbRect(ClientRectangle);
                // A press on the thumb itself keeps the value, so grabbing the thumb does not make
                // it jump. A press anywhere else jumps to the pointer, and a drag starts either
                // way.
                bool intersectBorder = !thumbRect.Contains(e.Location);
                if (intersectBorder)
                {
                    Value = CalculateValueFromMousePos(e.Location);
                }
                isDragging = true;
                Invalidate();
            }

            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (isDragging)
            {
                Value = CalculateValueFromMousePos(e.Location);
            }
            else
            {
                GetThumbRect(ClientRectangle).Contains(e.Location);
            }

            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (isDragging)
            {
                isDragging = false;
                Value = CalculateValueFromMousePos(e.Location);
                Invalidate();
            }
            base.OnMouseUp(e);
        }

        private void DrawThumb(Graphics g, Rectangle rectangle)
        {
            SolidBrush brush = new SolidBrush(Color.White);
            Pen pen = new Pen(TelvonexColors.Grey4);
            // The disabled colours win over the dragging colours, but focus then sets the outline
            // to Blue4 in every state.
            if (Enabled == false)
            {
                pen.Color = TelvonexColors.Grey3;
            }
            else if (isDragging)
            {
                brush.Color = TelvonexColors.Grey2;
                pen.Color = TelvonexColors.Grey6;
            }
            if (Focused)
            {
                pen.Color = TelvonexColors.Blue4;
            }

            Rectangle thumbRect = GetThumbRect(rectangle);
            g.FillEllipse(brush, thumbRect);
            g.DrawEllipse(pen, thumbRect);
        }

        private void DrawChannel(Graphics g, Rectangle rectangle)
        {
            SolidBrush emptyBrush = new SolidBrush(TelvonexColors.Grey5);
            SolidBrush filledBrush = new SolidBrush(TelvonexColors.Blue4);
            if (Enabled == false)
            {
                emptyBrush.Color = TelvonexColors.Grey3;
                filledBrush.Color = TelvonexColors.Grey4;
            }

            RectangleF channelRectangle = rectangle;
            channelRectangle.Inflate(0, Math.Min(0, (ChannelThickness - channelRectangle.Height) / 2));

            RectangleF filledRectangle = channelRectangle;
            double thumbValue = isInverted ? (1 - Value) : Value;
            // The filled width is thumbValue times the channel width, so a 200-pixel channel at
            // 0.25 fills 50 pixels. When inverted, the fill covers 1 - Value from the left, so it
            // still ends under the thumb.
            filledRectangle.Width -= (float)((1 - thumbValue) * channelRectangle.Width);

            g.FillRectangle(emptyBrush, channelRectangle);
            g.FillRectangle(filledBrush, filledRectangle);
        }

        private double CalculateValueFromMousePos(Point mouseLocation)
        {
            // Maps X = ThumbRadius to 0 and X = Width - ThumbRadius to 1, so Width 203 gives 0.5
            // at X 101.5. Results beyond either end are left for the Value setter to clamp.
            double newValue = (double)(mouseLocation.X - ThumbRadius) / (ClientRectangle.Width - ThumbRadius * 2);
            return isInverted ? (1 - newValue) : newValue;
        }

        private Rectangle GetThumbRect(Rectangle rectangle)
        {
            double thumbValue = isInverted ? (1 - Value) : Value;
            // This is the thumb centre's offset from its leftmost spot, truncated to whole pixels.
            // For example, Width 203 and value 0.5 give (int)(0.5 * 188) = 94, a centre at X 101
            // and a box from 94 to 108.
            int x = (int)(thumbValue * ((rectangle.Width - ThumbRadius * 2) - 1));
            Point origin = new Point(rectangle.Left + ThumbRadius + x, rectangle.Top + (rectangle.Height / 2));
            return new Rectangle(origin.X - (ThumbRadius), origin.Y - (ThumbRadius), ThumbRadius * 2, ThumbRadius * 2);
        }

    }
}
