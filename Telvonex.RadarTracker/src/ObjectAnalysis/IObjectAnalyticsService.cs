/*
 * Turns one analytics frame into AnalyticsObject items, on the radar's native map or on a custom
 * map that also takes the source unit, with cross-line scenarios and filter areas passed in for
 * each.
 */
using System.Collections.Generic;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.ObjectAnalysis
{
    /// <summary>
    /// Translates analytics frames to map objects and steers the tracking camera.
    /// </summary>
    public interface IObjectAnalyticsService
    {
        IEnumerable<AnalyticsObject> GetAnalyticsObjectsToNativeMap(MetadataFormat.Analytics.FrameData videoAnalytics, Map map,
            IList<Scenario> crossLineEvents, IList<Radar.Analytics.FilterArea> filterAreas);

        IEnumerable<AnalyticsObject> GetAnalyticsObjectsToCustomMap(MetadataFormat.Analytics.FrameData videoAnalytics,
            TrackerUnit sourceUnit, Map map, IList<Scenario> crossLineEvents, IList<Radar.Analytics.FilterArea> filterAreas);

        /// <summary>
        /// Takes an int list of objects already tracked and returns an int list; the PTZ camera,
        /// its current state, tracking settings and a maximum field angle come in with the map and
        /// objects.
        /// </summary>
        List<int> UpdateTrackingCamera(Map map, IList<AnalyticsObject> analyticsObjects, PtzCamera ptzTrackingCamera,
            PtzState ptzState, List<int> alreadyTrackedObjects, TrackingParameters settings, double maxFieldAngle);
    }
}
