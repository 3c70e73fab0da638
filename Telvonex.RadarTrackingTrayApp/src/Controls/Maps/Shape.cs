/*
 * Names the two shapes, circle and square, with fixed numeric values.
 */
using Telvonex.RadarTracker.Tracking;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    internal enum Shape
    {
        Circle = 0,
        Square = 1
    }
}
