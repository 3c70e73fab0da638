/*
 * Adds a map distance calculation, in meters, to ITrackerService.
 */
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Tracking
{
    public partial interface ITrackerService
    {
        double CalculateMapDistanceMeter(Map map, TrackerUnit trackerUnit, MapPoint target);
    }
}
