/*
 * Callback receiving the clicked map point and which mouse button was used.
 */
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTrackingTrayApp.ContentPanel
{
    public delegate void MapClickHandler(MapPoint mapPoint, System.Windows.Forms.MouseButtons button);
}
