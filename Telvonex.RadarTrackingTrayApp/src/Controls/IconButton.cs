/*
 * A button that paints only its background colour and its image, centred and unscaled. Mouse enter
 * and leave set the hover flag and force a repaint. While the pointer is over the button, the
 * image is drawn through ImageManipulator.AdjustBrightness with 0.8.
 */
#nullable enable
using Telvonex.RadarTrackingTrayApp.Util;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    internal class IconButton : Button
    {
        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            using SolidBrush backBrush = new(BackColor);
            Rectangle rect = new(0, 0, Bounds.Width, Bounds.Height);
            e.Graphics.FillRectangle(backBrush, rect);

            if (Image is null)
            {
                return;
            }

            // Inflating by negative half-differences centres the image: a 40x30 button with a
            // 16x16 image inflates by (-12, -7), giving rect (12, 7, 16, 16). An image larger than
            // the button is clipped.
            rect.Inflate((Image.Width - Bounds.Width) / 2, (Image.Height - Bounds.Height) / 2);

            e.Graphics.DrawImageUnscaledAndClipped(GetIcon(), rect);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.isHoover = true;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.isHoover = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        #endregion

        #region Private methods

        private Image GetIcon()
        {
            return isHoover ? ImageManipulator.AdjustBrightness(Image, 0.8) : Image;
        }

        #endregion

        #region Private fields

        private bool isHoover;

        #endregion
    }
}
