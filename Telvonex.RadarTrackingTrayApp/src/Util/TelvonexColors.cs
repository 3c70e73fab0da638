/*
 * Holds the fixed brand palette as opaque RGB colors. The attribute silences unused-member
 * warnings so the full set stays available.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Telvonex.RadarTrackingTrayApp.Util
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Colors for Telvonex, as such we want all of them")]
    internal static class TelvonexColors
    {
        /// <summary>
        /// Blue4 is the background of active buttons in the settings form and of buttons styled by
        /// ButtonExtensions; Blue5 is a darker shade of it.
        /// </summary>
        public static readonly Color Blue4 = Color.FromArgb(0, 157, 220);
        public static readonly Color Blue5 = Color.FromArgb(0, 130, 181);
        public static readonly Color Green = Color.FromArgb(141, 198, 63);
        /// <summary>
        /// The greys run from nearly white in Grey1 to dark in Grey9. The settings form uses Grey2
        /// for idle button backgrounds, Grey3 for the disabled border and Grey6 for active borders.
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
        public static readonly Color Red = Color.FromArgb(237, 26, 59);
        public static readonly Color Yellow4 = Color.FromArgb(255, 204, 51);
        public static readonly Color Yellow5 = Color.FromArgb(240, 180, 0);
    }
}
