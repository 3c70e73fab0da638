using System.Collections.Generic;

namespace Telvonex.RadarTracker.Tracking
{
    public interface ITrackerService
    {
        double CalculatePan(TrackerUnit trackerUnit, MapPoint target);

        double CalculateMapDistanceMeter(Map map, TrackerUnit trackerUnit, MapPoint target);

        ObjectTrackingData CalculateObjectTrackingData(Map map, TrackerUnit trackerUnit, MapPoint target, TrackingParameters settings);

        /// <summary>
        /// Results come back through the out parameters, not a return value.
        /// </summary>
        void CalculatePtzState(List<ObjectTrackingData> targetList, double videoFov, out double pan, out double tilt, out double fov);

        MapPoint TranslatePolarCoordinateToMap(Map map, TrackerUnit trackerUnit, PolarCoordinate target);
    }
}
