/*
 * Draws an indeterminate progress strip. Once started, a timer forces a repaint every 10 ms. Each
 * paint places a block a quarter of the painted width wide at a position computed from the time
 * since Start, so the block slides left to right and wraps round. Stop halts the timer and
 * repaints, which leaves only the background.
 */
using Telvonex.OptimizerCommon.UI.Util;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Telvonex.OptimizerCommon.UI.Controls
{
    internal class MarqueeBar : Control
    {
        /// <summary>
        /// Full sweeps per second; at 0.5 the block crosses the strip once every two seconds.
        /// </summary>
        double revPerSec = 0.5;

        Timer timer;
        DateTime startTime;

        public MarqueeBar()
        {
            this.DoubleBuffered = true;
        }

        public void Start()
        {
            timer = new Timer();
            timer.Interval = 10;
            timer.Tick += (s, a) => Invalidate();

            startTime = DateTime.Now;
            timer.Start();
        }

        public void Stop()
        {
            timer?.Stop();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            using (var backBrush = new SolidBrush(BackColor))
            {
                g.FillRectangle(backBrush, e.ClipRectangle);
            }

            // The block is drawn only while the timer runs, so the repaint triggered by Stop shows
            // the bare background.
            if (timer != null && timer.Enabled)
            {
                var rect = e.ClipRectangle;
                rect.Width /= 4;

                TimeSpan timePassed = (DateTime.Now - startTime);

                // The block travels the width plus two block widths, so it enters and leaves fully
                // off-screen: with width 290 the block is 72, the span is 434, and after 1 s the
                // fraction is 0.5, giving x = 217 - 72 = 145; at the start x is -72.
                int x = (int)((timePassed.TotalSeconds * revPerSec) % 1 * (e.ClipRectangle.Width + 2 * rect.Width)) - rect.Width;

                rect.Location = new Point(x, 0);

                using (var foreBrush = new SolidBrush(ForeColor))
                {
                    g.FillRectangle(foreBrush, rect);
                }
            }

            if (DesignMode)
            {
                var rect = e.ClipRectangle;
                // DrawRectangle strokes one pixel past the given width and height, so shrinking by
                // one keeps the right and bottom edges visible.
                rect.Size -= new Size(1, 1);

                using (var pen = new Pen(Color.LightGray))
                {
                    g.DrawRectangle(pen, rect);
                }
            }
        }
    }
}
