/*
 * Holds a fixed palette of opaque RGB colors as static readonly fields so controls can set them in
 * code; for example, TaskWindow assigns Yellow4 to the marquee bar's ForeColor. The three-argument
 * FromArgb sets alpha to 255, so none of these colors is transparent.
 */
using System.Drawing;

namespace Telvonex.OptimizerCommon.UI.Util
{
    // the TELVONEX Corporate Style Guide Colors, when the colors go in the Designer we need to change them ether by code or by hand in every control
    
    internal static class TelvonexColors
    {
        /// <summary>
        /// Within the Blue series the shade gets darker as the number grows, from light sky blue at
        /// 3 to a deep blue at 5.
        /// </summary>
        public static readonly Color Blue3 = Color.FromArgb(61, 200, 255);
        public static readonly Color Blue4 = Color.FromArgb(0, 157, 220);
        public static readonly Color Blue5 = Color.FromArgb(0, 130, 181);
        /// <summary>
        /// Green and Red are single accent colors with no numbered series.
        /// </summary>
        public static readonly Color Green = Color.FromArgb(141, 198, 63);
        /// <summary>
        /// Grey1 to Grey11 run from near white (250) to near black (31), so a higher number always
        /// means a darker grey.
        /// </summary>
        public static readonly Color Grey1 = Color.FromArgb(250, 250, 250);
        public static readonly Color Grey2 = Color.FromArgb(244, 244, 244);
        public static readonly Color Grey3 = Color.FromArgb(230, 230, 230);
        public static readonly Color Grey4 = Color.FromArgb(205, 205, 205);
        public static readonly Color Grey5 = Color.FromArgb(178, 178, 178);
        public static readonly Color Grey6 = Color.FromArgb(140, 140, 140);
        public static readonly Color Grey7 = Color.FromArgb(102, 102, 102);
        public static readonly Color Grey8 = Color.FromArgb(77, 77, 77);
        public static readonly Color Grey9 = Color.FromArgb(55, 55, 55);
        public static readonly Color Grey10 = Color.FromArgb(43, 43, 43);
        public static readonly Color Grey11 = Color.FromArgb(31, 31, 31);
        public static readonly Color Red = Color.FromArgb(237,26,59);
        /// <summary>
        /// Yellow1 to Yellow5 go from a pale cream to a saturated amber, growing deeper as the
        /// number rises.
        /// </summary>
        public static readonly Color Yellow1 = Color.FromArgb(255, 248, 227);
        public static readonly Color Yellow2 = Color.FromArgb(255, 233, 169);
        public static readonly Color Yellow3 = Color.FromArgb(255,219,110);
        public static readonly Color Yellow4 = Color.FromArgb(255, 204, 51);
        public static readonly Color Yellow5 = Color.FromArgb(240, 180, 0);
    }
}
