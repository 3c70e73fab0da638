/*
 * Callback signature for a map click, giving the clicked map point and the mouse button.
 */
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTrackingTrayApp.ContentPanel
{
    public delegate void MapClickDelegate(MapPoint mapPoint, MouseButtons button);
}
