/*
 * Gives a button the blue flat look with a grey border. If the button has an image, the icon is
 * recolored white and aligned left.
 */
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    internal static class ButtonExtensions
    {
        /// <summary>
        /// Returns the same button so calls can be chained. Buttons without an image keep their
        /// image alignment unchanged.
        /// </summary>
        public static Button ApplyDefaultStyles(this Button button)
        {
            button.BackColor = TelvonexColors.Blue4;
            button.ForeColor = Color.White;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = TelvonexColors.Grey6;
            if (button.Image == null)
            {
                return button;
            }

            button.Image = ImageManipulator.Colorize(button.Image, Color.White);
            button.ImageAlign = ContentAlignment.MiddleLeft;
            return button;
        }
    }
}
