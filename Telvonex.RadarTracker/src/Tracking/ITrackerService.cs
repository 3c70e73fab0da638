/*
 * Declares the geometry that turns a bird's-eye map point into pan, tilt and distance for a
 * tracker unit. It also combines several targets into one pan, tilt and field of view, and places
 * a polar bearing and distance reading back onto the map.
 */
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// Provides an abstraction to the mathematical calculations of PTZ with input from a map.
    /// </summary>
    public partial interface ITrackerService
    {
        double CalculatePan(TrackerUnit trackerUnit, MapPoint target);

        double CalculateTilt(Map map, TrackerUnit trackerUnit, MapPoint target, TrackingParameters trackingParameters);

        double CalculateRealDistanceMeter(Map map, TrackerUnit trackerUnit, MapPoint target);

        ObjectTrackingData CalculateObjectTrackingData(Map map, TrackerUnit trackerUnit, MapPoint target, TrackingParameters settings);

        void CalculatePtzState(List<ObjectTrackingData> targetList, double videoFov, out double pan, out double tilt,
            out double fov);

        MapPoint TranslatePolarCoordinateToMap(Map map, TrackerUnit trackerUnit, PolarCoordinate target);
    }
}
