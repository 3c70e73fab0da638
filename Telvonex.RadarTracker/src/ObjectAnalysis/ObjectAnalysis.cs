/*
 * Turns one frame of analytics objects into map positions and then aims a PTZ tracking camera at
 * some of them. One public method scales normalized centres to map pixels, and another converts
 * radar polar readings through the tracker service; both also flag exclusion, collect include-zone
 * ids and attach matching crossline scenarios. UpdateTrackingCamera wraps each AnalyticsObject in
 * an ObjectTrackingData whose CustomData carries per-call flags (checked, spawn, prioritized). It
 * sorts the objects into tracked-by-this-camera, untracked and tracked-elsewhere groups and picks
 * one object to follow. Unless object switching is enabled it adds nearby objects while the field
 * of view fits, and it writes target pan, tilt and FOV to the camera. The camera's
 * TrackingObjectsIdList and CurrentSpawnObjectId carry the choice from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.RadarTracker.Metadata;
using Telvonex.RadarTracker.MetadataFormat.Analytics;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.ObjectAnalysis
{
    public class ObjectAnalyticsService : IObjectAnalyticsService
    {
        /// <summary>
        /// Every map translation and PTZ calculation in this class goes through this one tracker
        /// service instance.
        /// </summary>
        private readonly ITrackerService trackerService = new TrackerService();

        /// <summary>
        /// Results are produced lazily with yield, so the inputs are read only when the caller
        /// enumerates, and each enumeration computes them again; crossLineEvents must not be null
        /// because Where is called on it.
        /// </summary>
        public IEnumerable<AnalyticsObject> GetAnalyticsObjectsToNativeMap(FrameData videoAnalytics, Map map,
            IList<Scenario> crossLineEvents, IList<FilterArea> filterAreas = null)
        {
            // Each frame will have zero, one or more objects
            foreach (var frameObject in videoAnalytics.Analytics)
            {
                var point = frameObject.Shape.CenterOfGravity;
                // Normalized -1..1 becomes 0..Width; for example x = 0.5 with Width 800 gives (1.5
                // / 2) * 800 = 600, and the int cast truncates.
                var x = (int)((point.X + 1) / 2 * map.Width);
                // Y is flipped so that +1 lands on row 0; for example y = 0.5 with Height 600
                // gives (0.5 / 2) * 600 = 150. Centres outside -1..1 still produce a position
                // outside the map, and IsObjectExcluded flags them.
                var y = (int)((1 - point.Y) / 2 * map.Height);

                yield return new AnalyticsObject(
                    frameObject.ObjectId,
                    x,
                    y,
                    IsObjectExcluded(frameObject, filterAreas),
                    frameObject.ClassificationType,
                    GetIncludeZones(frameObject, filterAreas),
                    crossLineEvents.Where(c => c.ObjectId == frameObject.ObjectId).ToList());
            }
        }

        /// <summary>
        /// Objects without RadarObjectInfo are skipped, so the result can hold fewer items than the
        /// frame; exclusion and include zones are still tested on the normalized centre, not on the
        /// custom-map position.
        /// </summary>
        public IEnumerable<AnalyticsObject> GetAnalyticsObjectsToCustomMap(FrameData videoAnalytics, TrackerUnit sourceUnit,
            Map map, IList<Scenario> crossLineEvents, IList<FilterArea> filterAreas = null)
        {
            // Each frame will have zero, one or more objects
            foreach (var frameObject in videoAnalytics.Analytics)
            {
                if (frameObject.RadarObjectInfo != null)
                {
                    var polarCoordinate = new PolarCoordinate(
                          frameObject.RadarObjectInfo.PolarCoordinate.Angle,
                          frameObject.RadarObjectInfo.PolarCoordinate.Range);

                    // The map position comes from the tracker service, which takes the polar angle
                    // and range relative to sourceUnit.
                    var objectToCustomMap = trackerService.TranslatePolarCoordinateToMap(map, sourceUnit, polarCoordinate);

                    yield return new AnalyticsObject(
                        frameObject.ObjectId,
                        objectToCustomMap.X,
                        objectToCustomMap.Y,
                        IsObjectExcluded(frameObject, filterAreas),
                        frameObject.ClassificationType,
                        GetIncludeZones(frameObject, filterAreas),
                        crossLineEvents.Where(c => c.ObjectId == frameObject.ObjectId).ToList());
                }
            }
        }

        /// <summary>
        /// Calculates angle to all objects and adds the them to a list of ObjectTrackingData.
        /// </summary>
        public List<int> UpdateTrackingCamera(Map map, IList<AnalyticsObject> analyticsObjects, PtzCamera ptzTrackingCamera,
            PtzState ptzState, List<int> alreadyTrackedObjects, TrackingParameters settings, double maxFieldAngle)
        {
            // If there are no objects from the radar in the analytics data then, the camera should not track anything.
            if (!analyticsObjects.Any())
            {
                // Clearing here means that on the next call no object counts as already tracked by
                // this camera; the method then returns null rather than an empty list, so callers
                // must check for null.
                ptzTrackingCamera.TrackingObjectsIdList.Clear();
                return null;
            }

            var objectTrackData = new List<ObjectTrackingData>();

            var allUntrackedObjects = new List<ObjectTrackingData>();
            var alreadyTrackedByThisCameraObjects = new List<ObjectTrackingData>();
            var objectsAlreadyTracked = new List<ObjectTrackingData>();

            // Fills the three group lists and returns the object with the lowest TrackedMeter,
            // which is used when object switching takes over.
            var leastTrackedObject = CalculateAnglesAndDistance(analyticsObjects, alreadyTrackedObjects, ptzTrackingCamera, settings, map,
                allUntrackedObjects, objectsAlreadyTracked, alreadyTrackedByThisCameraObjects);

            // This must come after the grouping, which reads the previous list to tell which
            // objects this camera was already following.
            ptzTrackingCamera.TrackingObjectsIdList.Clear();

            ObjectTrackingData closestObject;
            double closestAngle;
            var trackingSettings = ptzTrackingCamera.TrackerUnit?.TrackingSettings;

            // Every object lands in one of the three lists, so with at least one object this
            // yields a result: if any object is prioritized, at least one prioritized candidate
            // exists.
            closestObject = FindClosestSpawnObject(allUntrackedObjects, objectsAlreadyTracked, alreadyTrackedByThisCameraObjects, ptzState, out closestAngle);

            if (trackingSettings != null && trackingSettings.IsObjectSwitchingEnabled)
            {
                // Once the spawn object has been held longer than ObjectSwitchingDurationSeconds,
                // the least-tracked object replaces it, so that attention rotates across objects.
                if ((DateTime.Now - ptzTrackingCamera.CurrentSpawnObjectTime).TotalSeconds >
                    trackingSettings.ObjectSwitchingDurationSeconds)
                {
                    closestObject = leastTrackedObject;
                    closestAngle = closestObject.PanAngle;
                }
            }

            // Storing the id lets the next call flag this object as the spawn object, so
            // FindClosestObject picks it first.
            ptzTrackingCamera.CurrentSpawnObjectId = closestObject.GetId();
            objectTrackData.Add(closestObject);

            // Only track a single object if object switching is enabled
            if (trackingSettings == null || !trackingSettings.IsObjectSwitchingEnabled)
            {
                // Neighbours are searched around the spawn object's pan angle, not around the
                // current PTZ pan.
                AddObjectsUntilMaxFieldAngleReached(closestAngle, alreadyTrackedByThisCameraObjects, objectTrackData,
                    allUntrackedObjects, objectsAlreadyTracked, settings, maxFieldAngle);
            }

            foreach (var trackedObject in objectTrackData)
            {
                ptzTrackingCamera.TrackingObjectsIdList.Add(trackedObject.GetId());
                var analyticsObject = analyticsObjects.FirstOrDefault(item => item.ObjectId == trackedObject.GetId());
                if (analyticsObject != null)
                {
                    // Raising TrackedMeter on every object chosen in this call is what lets the
                    // least-tracked choice rotate among objects in later calls.
                    analyticsObject.TrackedMeter++;
                }
            }

            trackerService.CalculatePtzState(objectTrackData, settings.VideoAspectRatio, out var pan, out var tilt,
                out var fov);
            ptzTrackingCamera.TargetPan = pan;
            ptzTrackingCamera.TargetTilt = tilt;
            // The FOV computed for the whole set is capped at maxFieldAngle; pan and tilt are used
            // as computed.
            ptzTrackingCamera.TargetFov = Math.Min(maxFieldAngle, fov);
            return ptzTrackingCamera.TrackingObjectsIdList;
        }

        /// <summary>
        /// Evaluate which object to target based on the following priority:
        /// 1. If any object is prioritized, only prioritized objects are considered
        /// 2. An object already tracked by this camera, then an untracked object, then an object tracked by another camera,
        ///    each time the one closest to the current PTZ camera pan
        /// </summary>
        private static ObjectTrackingData FindClosestSpawnObject(List<ObjectTrackingData> allUntrackedObjects,
            List<ObjectTrackingData> trackedByOtherCameraObjects, List<ObjectTrackingData> trackedByThisCameraObjects, PtzState ptzState,
            out double closestSpawnAngle)
        {
            // If even one object anywhere is prioritized, every later search in this method
            // ignores objects that are not prioritized.
            var findPrioritizedObject =
                allUntrackedObjects.Any(o => o.IsPrioritized()) ||
                trackedByOtherCameraObjects.Any(o => o.IsPrioritized()) ||
                trackedByThisCameraObjects.Any(o => o.IsPrioritized());

            // Prefer to follow already tracked objects if any exists
            var alreadyTrackedObject = FindClosestObject(ptzState.Pan, trackedByThisCameraObjects, findPrioritizedObject, out closestSpawnAngle);
            if (alreadyTrackedObject != null)
            {
                return alreadyTrackedObject;
            }

            // Each call overwrites closestSpawnAngle, so it ends up with the angle from the search
            // that found the object, or 361 if no search did.
            return FindClosestObject(ptzState.Pan, allUntrackedObjects, findPrioritizedObject, out closestSpawnAngle) ?? 
                   FindClosestObject(ptzState.Pan, trackedByOtherCameraObjects, findPrioritizedObject, out closestSpawnAngle);
        }

        private void AddObjectsUntilMaxFieldAngleReached(double closestSpawnAngle,
            List<ObjectTrackingData> trackedByThisCameraObjects, List<ObjectTrackingData> newTrackedObjects,
            List<ObjectTrackingData> allUntrackedObjects, List<ObjectTrackingData> trackedByOtherCameraObjects, TrackingParameters settings, double maxFieldAngle)
        {
            // The lists are tried in the same priority order as for the spawn object; a later list
            // can still add an object after an earlier one stopped because its next object
            // overflowed the FOV.
            AddObjects(closestSpawnAngle, trackedByThisCameraObjects, newTrackedObjects, settings, maxFieldAngle);
            AddObjects(closestSpawnAngle, allUntrackedObjects, newTrackedObjects, settings, maxFieldAngle);
            AddObjects(closestSpawnAngle, trackedByOtherCameraObjects, newTrackedObjects, settings, maxFieldAngle);
        }

        private void AddObjects(double closestSpawnAngle, List<ObjectTrackingData> objects, List<ObjectTrackingData> newTackedObjects,
            TrackingParameters settings, double maxFieldAngle)
        {
            ObjectTrackingData closestObject;
            double closestAngle;
            double fov;
            do
            {
                // Objects picked by FindClosestObject are marked checked, so each pass picks a new
                // object and the loop ends once the list runs out; distance is always measured
                // from the spawn angle.
                closestObject = FindClosestObject(closestSpawnAngle, objects, false, out closestAngle);
                if (closestObject == null)
                {
                    return;
                }
                newTackedObjects.Add(closestObject);
                // The FOV is recomputed for the whole set after each addition; for example, with
                // maxFieldAngle 40 and FOVs of 25, 35 and then 48, the loop stops at 48 and the
                // last object is removed, leaving two.
                this.trackerService.CalculatePtzState(newTackedObjects, settings.VideoAspectRatio, out closestAngle, out _, out fov);
            } while (!(fov > maxFieldAngle));
            // Remove as field angle exeeds max
            newTackedObjects.Remove(newTackedObjects.Last());
        }

        /// <summary>
        /// Builds tracking data for every analytics object, marks scenario priority and the spawn
        /// object, sorts each object into exactly one of the three output lists and returns the
        /// least-tracked object.
        /// </summary>
        private ObjectTrackingData CalculateAnglesAndDistance(IList<AnalyticsObject> analyticsObjects,
            List<int> alreadyTrackedObjects, PtzCamera camera, TrackingParameters settings, Map map,
            List<ObjectTrackingData> allUntrackedObjects, List<ObjectTrackingData> objectsAlreadyTracked, List<ObjectTrackingData> trackedByThisCameraObjects)
        {
            ObjectTrackingData leastTrackedObject = null;
            // Tracks the object with the lowest TrackedMeter; the first object is always taken
            // because leastTrackedObject starts as null.
            var minTrackedMeter = -1;
            foreach (var analyticsObject in analyticsObjects)
            {
                var objectTrackingData = this.trackerService.CalculateObjectTrackingData(map, camera.TrackerUnit, new MapPoint(analyticsObject.ObjectPos.X,
                    analyticsObject.ObjectPos.Y, -1), settings);

                // CustomData must be set before any of the extension methods run, because each of
                // them casts CustomData to ObjectTrackingDataExtensions.
                objectTrackingData.CustomData = new ObjectTrackingDataExtensions(analyticsObject.ObjectId, analyticsObject.IsGhost);

                // This requires camera.TrackerUnit to be set, and trackingSettings.Scenario must
                // be non-null when UseScenario is on and OnlyOneScenario is off.
                var trackingSettings = camera.TrackerUnit.TrackingSettings;
                if (trackingSettings != null &&
                    trackingSettings.UseScenario &&
                    !trackingSettings.OnlyOneScenario)
                {
                    // An object is prioritized if it lies in the scenario's include zone or has a
                    // crossline of that scenario that has been triggered.
                    if (analyticsObject.IncludeZoneIdList.Contains(trackingSettings.Scenario.Id) ||
                        analyticsObject.IncludeCrosslineList.Any(c => c.HasBeenTriggered(c.ObjectId) && c.ScenarioId == trackingSettings.Scenario.Id))
                    {
                        objectTrackingData.SetPrioritized();
                    }
                }

                // The comparison is strict, so when objects tie on TrackedMeter the first one in
                // input order is kept.
                if (leastTrackedObject == null || analyticsObject.TrackedMeter < minTrackedMeter)
                {
                    leastTrackedObject = objectTrackingData;
                    minTrackedMeter = analyticsObject.TrackedMeter;
                }

                // Don't split tracking over several cameras
                if (alreadyTrackedObjects.All(trackedId => trackedId != analyticsObject.ObjectId))
                {
                    // Membership is checked against the list from the previous call, which is
                    // cleared only after this method returns.
                    if (camera.TrackingObjectsIdList.Any(item => item == objectTrackingData.GetId()))
                    {
                        if (camera.CurrentSpawnObjectId == objectTrackingData.GetId())
                        {
                            objectTrackingData.SetSpawnObject();
                        }
                        trackedByThisCameraObjects.Add(objectTrackingData);
                    }
                    else
                    {
                        allUntrackedObjects.Add(objectTrackingData);
                    }
                }
                else
                {
                    objectsAlreadyTracked.Add(objectTrackingData);
                }
            }

            return leastTrackedObject;
        }

        /// <summary>
        /// Returns the unchecked candidate whose pan is nearest to currentPtzPanAngle, or null, and
        /// marks the returned object checked so no later search in the same UpdateTrackingCamera
        /// call returns it again.
        /// </summary>
        private static ObjectTrackingData FindClosestObject(double currentPtzPanAngle, List<ObjectTrackingData> objectAngels, bool findPrioritizedObject,
            out double closestAngle)
        {
            ObjectTrackingData closestObject = null;
            // 361 exceeds any possible shortest difference (at most 180), so the first candidate
            // always wins; closestAngle stays 361 when nothing is found.
            var shortestDegreeDiff = closestAngle = 361;

            foreach (var objectTrackingData in objectAngels.FindAll(item => !item.IsChecked() && (item.IsPrioritized() || !findPrioritizedObject)))
            {
                // The spawn object is returned at once, whatever its distance, which keeps the
                // camera on its current object.
                if (objectTrackingData.IsSpawnObject())
                {
                    closestObject = objectTrackingData;
                    closestAngle = objectTrackingData.PanAngle;
                    break;
                }

                // For example, a pan of -170 becomes 190, and an object at 170 is then 20 degrees
                // away.
                var difference = CalculateShortestDegreeDiff(ConvertTo360Degrees(currentPtzPanAngle), ConvertTo360Degrees(objectTrackingData.PanAngle));
                if (Math.Abs(difference) < shortestDegreeDiff)
                {
                    shortestDegreeDiff = Math.Abs(difference);
                    closestObject = objectTrackingData;
                    closestAngle = objectTrackingData.PanAngle;
                }
            }

            closestObject?.SetChecked();

            return closestObject;
        }

        /// <summary>
        /// Returns the shortest angular distance between the two angles, positive when the first
        /// minus the second lies in 0..180 or -360..-180; for example, 350 and 10 give 340, which
        /// becomes 20 with sign -1, so the result is -20. Callers in this file use only its
        /// magnitude.
        /// </summary>
        private static double CalculateShortestDegreeDiff(double targetPan360, double latestPtzPan360)
        {
            // Calculate absolute difference
            var difference = Math.Abs(targetPan360 - latestPtzPan360) % 360;
            var shortestDegreeDiff = difference > 180 ? 360 - difference : difference;

            // Keep the direction that is shortest
            var direction = (targetPan360 - latestPtzPan360 >= 0 && targetPan360 - latestPtzPan360 <= 180) || (targetPan360 - latestPtzPan360 <= -180 && targetPan360 - latestPtzPan360 >= -360) ? 1 : -1;
            return shortestDegreeDiff * direction;
        }

        /// <summary>
        /// Maps (-360, 0] onto (0, 360], so -90 becomes 270 and 0 becomes 360; the modulo in
        /// CalculateShortestDegreeDiff makes 360 equivalent to 0.
        /// </summary>
        private static double ConvertTo360Degrees(double degree)
        {
            if (degree > 0)
            {
                return degree;
            }
            return 360 + degree;
        }

        /// <summary>
        /// Tells whether an object lies outside the native map or inside an exclude filter area.
        /// </summary>
        private static bool IsObjectExcluded(FrameAnalyticsObject frameObject, IList<FilterArea> filterAreas)
        {
            // The map-bounds check comes first, so an out-of-range object is excluded even when
            // filterAreas is null.
            if (IsOutsideNativeMap(frameObject))
            {
                return true;
            }

            if (filterAreas == null)
            {
                return false;
            }

            var excludeFilterAreas = filterAreas.Where(fa => fa.Type == FilterAreaType.Exclude);
            // The first exclude area that contains the centre is enough; the order of the areas
            // does not change the result.
            foreach (var excludeFilterArea in excludeFilterAreas)
            {
                if (IsObjectInFilterArea(frameObject, excludeFilterArea))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the id of every include area containing the object's centre, so an object can
        /// lie in several zones; it returns an empty list, never null, when filterAreas is null.
        /// </summary>
        private static List<int> GetIncludeZones(FrameAnalyticsObject frameObject, IList<FilterArea> filterAreas)
        {
            var zones = new List<int>();
            if (filterAreas == null)
            {
                return zones;
            }

            var includeFilterAreas = filterAreas.Where(fa => fa.Type == FilterAreaType.Include);
            foreach (var includeFilterArea in includeFilterAreas)
            {
                if (IsObjectInFilterArea(frameObject, includeFilterArea))
                {
                    zones.Add(includeFilterArea.Id);
                }
            }

            return zones;
        }

        private static bool IsOutsideNativeMap(FrameAnalyticsObject frameObject)
        {
            var x = frameObject.Shape.CenterOfGravity.X;
            var y = frameObject.Shape.CenterOfGravity.Y;
            // Exactly ±1 counts as inside the map.
            return x > 1 || x < -1 || y > 1 || y < -1;
        }

        /// Implements the point in polygon algorithm
        private static bool IsObjectInFilterArea(FrameAnalyticsObject frameObject, FilterArea filterArea)
        {
            // Casts a horizontal ray from the centre and flips inside at each polygon edge it
            // crosses, so an odd count means inside; the area's points must be in the same
            // normalized coordinates as CenterOfGravity.
            var inside = false;
            var objX = frameObject.Shape.CenterOfGravity.X;
            var objY = frameObject.Shape.CenterOfGravity.Y;
            // j trails i, so every edge is visited, including the closing edge from the last point
            // back to the first; an area with no points yields false.
            for (int i = 0, j = filterArea.Points.Count - 1; i < filterArea.Points.Count; j = i++)
            {
                // The division runs only when the edge's ends lie on opposite sides of objY, so
                // their Y values differ and the divisor is never zero.
                if ((filterArea.Points[i].Y > objY) != (filterArea.Points[j].Y > objY) &&
                    (objX < (filterArea.Points[j].X - filterArea.Points[i].X) * (objY - filterArea.Points[i].Y) / (filterArea.Points[j].Y - filterArea.Points[i].Y) + filterArea.Points[i].X))
                {
                    inside = !inside;
                }
            }

            return inside;
        }
    }

    /// <summary>
    /// This class is used to associate the id of an analytics object with an ObjectTrackingData
    /// </summary>
    internal sealed class ObjectTrackingDataExtensions
    {
        /// <summary>
        /// A new instance is created for each object in every UpdateTrackingCamera call, so all the
        /// flags start false on each call.
        /// </summary>
        public ObjectTrackingDataExtensions(int id, bool isGhost)
        {
            Id = id;
            IsGhost = isGhost;
            SpawnObject = false;
            IsChecked = false;
            IsPrioritized = false;
        }
        public int Id { get; private set; }
        public bool IsGhost { get; private set; }
        public bool SpawnObject { get; set; }
        public bool IsChecked { get; set; }
        public bool IsPrioritized { get; set; }
    }

    /// <summary>
    /// Every method here casts CustomData without a check and throws if it holds another type or is
    /// null; the setters only ever turn flags on.
    /// </summary>
    internal static class ObjectTrackingDataExtensionMethods
    {
        public static int GetId(this ObjectTrackingData data)
        {
            return ((ObjectTrackingDataExtensions)data.CustomData).Id;
        }

        [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Legacy code")]
        public static bool IsGhost(this ObjectTrackingData data)
        {
            return ((ObjectTrackingDataExtensions)data.CustomData).IsGhost;
        }

        public static bool IsChecked(this ObjectTrackingData data)
        {
            return ((ObjectTrackingDataExtensions)data.CustomData).IsChecked;
        }

        public static void SetChecked(this ObjectTrackingData data)
        {
            ((ObjectTrackingDataExtensions) data.CustomData).IsChecked = true;
        }

        public static bool IsSpawnObject(this ObjectTrackingData data)
        {
            return ((ObjectTrackingDataExtensions)data.CustomData).SpawnObject;
        }

        public static void SetSpawnObject(this ObjectTrackingData data)
        {
            ((ObjectTrackingDataExtensions)data.CustomData).SpawnObject = true;
        }

        public static bool IsPrioritized(this ObjectTrackingData data)
        {
            return ((ObjectTrackingDataExtensions)data.CustomData).IsPrioritized;
        }

        public static void SetPrioritized(this ObjectTrackingData data)
        {
            ((ObjectTrackingDataExtensions)data.CustomData).IsPrioritized = true;
        }
    }
}
