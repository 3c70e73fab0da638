/*
 * Paints an indeterminate progress bar. After Start, a timer repaints the control often, and each
 * paint places a block a quarter of the control's width according to the time elapsed since Start,
 * so the block sweeps left to right over and over. Before Start, only the background is painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UpgradeTasks.OptimizerCommon.UI.Controls
{
    internal sealed class MarqueeBar : Control
    {
        private Timer timer;
        private DateTime startTime;

        private const double RevPerSec = 0.5;

        public MarqueeBar()
        {
            // Double buffering keeps the frequent full repaints from flickering.
            DoubleBuffered = true;
        }

        public void Start()
        {
            timer = new Timer();
            timer.Interval = 10;
            // Each tick, about every 10 ms, only invalidates the control, so all movement comes
            // from OnPaint reading the clock.
            timer.Tick += (s, a) => Invalidate();
            startTime = DateTime.Now;
            timer.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (var backBrush = new SolidBrush(BackColor))
            {
                g.FillRectangle(backBrush, e.ClipRectangle);
            }
            if (timer != null && timer.Enabled)
            {
                Rectangle r = e.ClipRectangle;
                r.Width /= 4;
                TimeSpan t = DateTime.Now - startTime;
                // At 0.5 revolutions per second a sweep takes 2 seconds. With width 200 the block
                // is 50 wide, and at t = 1 s, x = 0.5 * 300 - 50 = 100. x ranges from -50 to 250,
                // so the block enters and leaves fully off-screen.
                int x = (int)(t.TotalSeconds * RevPerSec % 1 * (e.ClipRectangle.Width + 2 * r.Width)) - r.Width;
                r.Location = new Point(x, 0);
                using (var foreBrush = new SolidBrush(ForeColor))
                {
                    g.FillRectangle(foreBrush, r);
                }
            }
            if (DesignMode)
            {
                Rectangle r = e.ClipRectangle;
                // DrawRectangle covers one pixel past its size, so shrinking keeps the designer
                // outline inside the control.
                r.Size -= new Size(1, 1);
                using (var pen = new Pen(Color.LightGray))
                {
                    g.DrawRectangle(pen, r);
                }
            }
        }
    }
}
