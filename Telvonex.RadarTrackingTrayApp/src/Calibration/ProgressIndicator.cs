/*
 * Draws a row of dots centred in the panel, one per step, colouring each by whether it lies
 * before, at or after the current step and whether the pointer is over it. Painting and hit
 * testing share one position calculation, so the drawn dots and the clickable areas match. Mouse
 * movement tracks the dot under the pointer and repaints only when that dot changes. Releasing the
 * mouse over an earlier dot moves the step back to it and raises OnStepChanged. Setting NumSteps
 * or Step repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
    internal sealed class ProgressIndicator : Panel
    {
        /// <summary>
        /// Not range-checked: a Step at or above NumSteps draws every dot as past, and a negative
        /// Step draws every dot as future.
        /// </summary>
        private int stepIndex = 0;
        private readonly Size dotSize = new Size(10, 10);

        private readonly SolidBrush pastDotBrush = new SolidBrush(TelvonexColors.Grey6);
        private readonly SolidBrush selectedDotBrush = new SolidBrush(TelvonexColors.Blue4);
        private readonly SolidBrush futureDotBrush = new SolidBrush(TelvonexColors.Grey3);
        private readonly SolidBrush hooveredDotBrush = new SolidBrush(TelvonexColors.Grey8);

        public ProgressIndicator() : base()
        {
            // Hover changes trigger full repaints, so double buffering keeps the dots from
            // flickering.
            DoubleBuffered = true;
        }

        public event EventHandler OnStepChanged;

        /// <summary>
        /// Gets or sets the number of visible steps in the indicator.
        /// </summary>
        public int NumSteps
        {
            get => numSteps;
            set
            {
                this.numSteps = value;
                Invalidate();
            }
        }

        private int numSteps = 3;

        /// <summary>
        /// Gets or sets the index of the current indicated step.
        /// </summary>
        public int Step
        {
            get => stepIndex;
            set
            {
                stepIndex = value;
                Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                pastDotBrush?.Dispose();
                selectedDotBrush?.Dispose();
                futureDotBrush?.Dispose();
                hooveredDotBrush?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws the progress indicator.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The background is filled first so a dot's previous colour, such as a hover
            // highlight, is painted over.
            using (var backBrush = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(backBrush, e.ClipRectangle);

            for (int i = 0; i < numSteps; ++i)
            {
                Rectangle rect = new Rectangle(CalculateDotPosition(i), dotSize);

                e.Graphics.FillEllipse(GetDotBrush(i), rect);
            }
        }

        /// <summary>
        /// -1 means no dot is under the pointer.
        /// </summary>
        private int hooveredDotIndex = -1;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point loc = e.Location;

            if (GetDotAtLocation(loc, out int dotAtHoover))
            {
                if (dotAtHoover != hooveredDotIndex)
                {
                    hooveredDotIndex = dotAtHoover;
                    Invalidate();
                }
            }
            else
            {
                if (hooveredDotIndex != -1)
                {
                    hooveredDotIndex = -1;
                    Invalidate();
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Point loc = e.Location;

            // Only dots before the current step respond, so the user can go back but never
            // forward. The event fires only on a click, not when Step is set in code.
            if (Enabled && GetDotAtLocation(loc, out int index) && index < Step)
            {
                Step = index;
                OnStepChanged?.Invoke(this, EventArgs.Empty);
            }

            base.OnMouseUp(e);
        }

        private Point CalculateDotPosition(int index)
        {
            int horizontalSpace = dotSize.Width / 2;
            // Dots are spaced one and a half dot widths apart, with the group centred using
            // integer division. For example, with width 100 and three steps the pitch is 15, and
            // the dots start at x = 30, 45 and 60.
            int x = ClientRectangle.Width / 2
                - dotSize.Width / 2
                - (numSteps - 1) * (dotSize.Width + horizontalSpace) / 2
                + index * (dotSize.Width + horizontalSpace);

            int y = ClientRectangle.Height / 2 - dotSize.Height / 2;

            return new Point(x, y);
        }

        private Brush GetDotBrush(int index)
        {
            if (index < stepIndex)
            {
                // While disabled no hover highlight is shown, which matches OnMouseUp ignoring
                // clicks when disabled.
                if (!Enabled || index != hooveredDotIndex)
                    return pastDotBrush;
                else
                    return hooveredDotBrush;
            }
            else if (index == stepIndex)
            {
                return selectedDotBrush;
            }
            else
            {
                return futureDotBrush;
            }
        }

        private bool GetDotAtLocation(Point location, out int index)
        {
            for (int i = 0; i < numSteps; ++i)
            {
                Point dp = CalculateDotPosition(i);

                // The hit area is the dot's bounding square, not its ellipse, and the strict
                // comparisons exclude points on its edge.
                if (dp.X < location.X
                    && location.X < dp.X + dotSize.Width
                    && dp.Y < location.Y
                    && location.Y < dp.Y + dotSize.Height)
                {
                    index = i;
                    return true;
                }
            }

            index = -1; // Prevent compiler error
            return false;
        }
    }
}
