/*
 * Computes camera pointing from map geometry. Pan is the bearing from unit to target, corrected by
 * the unit's Direction. Tilt comes from height over ground against map distance, with optional
 * pitch and roll correction, and distances use Map.Scale to turn pixels into meters.
 * CalculateObjectTrackingData bundles pan, tilt and distance for one target; CalculatePtzState
 * widens each target's angles by its margins and finds the middle and spread of all of them.
 * TranslatePolarCoordinateToMap reverses the pan math to place a bearing and distance on the map.
 * The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.RadarTracker.Tracking
{
    public class TrackerService : ITrackerService
    {
        public double CalculatePan(TrackerUnit trackerUnit, MapPoint target)
        {
            // CalculateAngle returns a math angle (East = 0, counter-clockwise); negating it and
            // adding 90 makes it a compass bearing, and subtracting Direction makes it relative to
            // where the unit faces. Example: a target due east of a unit with Direction 0 gives -0
            // + 90 - 0 = 90.
            var angleToObject = -CalculateAngle(trackerUnit.Location, target) + 90 - trackerUnit.Direction;
            // One 360 step folds the result into -180 to 180, e.g. 270 becomes -90.
            if (angleToObject > 180)
            {
                angleToObject -= 360;
            }
            else if (angleToObject < -180)
            {
                angleToObject += 360;
            }

            return angleToObject;
        }

        public double CalculateTilt(Map map, TrackerUnit trackerUnit, MapPoint target, TrackingParameters trackingParameters)
        {
            // Angle relative to horizon
            var distanceOnMap = CalculateMapDistanceMeter(map, trackerUnit, target);
            // Aims at the object's mid-height: the drop is unit height minus half the object
            // height, negated so a target below the camera tilts down. Example: height 4 m, object
            // 2 m, 3 m away gives atan2(-3, 3) = -45 degrees.
            var angleToObject = RadianToDegree(Math.Atan2(-(trackerUnit.HeightOverGround - trackingParameters.ObjectHeightMeters / 2),
                distanceOnMap)); 

            var panValue = CalculatePan(trackerUnit, target);

            if (!trackingParameters.UsePitchRollCompensation)
            {
                return angleToObject;
            }

            // Angle adjustment due to pitch roll
            var pitchAdjustment = -Math.Cos(DegreeToRadian(panValue)) * trackerUnit.Pitch;
            var rollAdjustment = -Math.Sin(DegreeToRadian(panValue)) * trackerUnit.Roll;
            // Pitch is weighted by cos(pan) and roll by sin(pan), both negated, so at pan 0 only
            // pitch applies and at pan 90 only roll.
            var pitchRollAdjustment = pitchAdjustment + rollAdjustment;

            angleToObject += pitchRollAdjustment;

            return angleToObject;
        }

        public double CalculateMapDistanceMeter(Map map, TrackerUnit trackerUnit, MapPoint target)
        {
            // Pixel distance times Scale (meters per pixel); this is ground distance only, height
            // is not included.
            return map.Scale * CalculateMapDistance(trackerUnit.Location, target);
        }

        public double CalculateRealDistanceMeter(Map map, TrackerUnit trackerUnit, MapPoint target)
        {
            var distanceOnMapMeter = CalculateMapDistanceMeter(map, trackerUnit, target);
            // Slant distance from camera to the ground point; e.g. 3 m on the map at 4 m height
            // gives 5 m.
            return Math.Sqrt(distanceOnMapMeter * distanceOnMapMeter + trackerUnit.HeightOverGround * trackerUnit.HeightOverGround);
        }

        public ObjectTrackingData CalculateObjectTrackingData(Map map, TrackerUnit trackerUnit, MapPoint target, TrackingParameters settings)
        {
            return new ObjectTrackingData(
                CalculatePan(trackerUnit, target),
                CalculateTilt(map, trackerUnit, target, settings),
                CalculateRealDistanceMeter(map, trackerUnit, target),
                settings);
        }

        public void CalculatePtzState(List<ObjectTrackingData> targetList, double videoFov, out double pan, out double tilt, out double fov)
        {
            double panSpread;
            pan = CalculatePanAndSpread(targetList, out panSpread);

            double tiltSpread;
            tilt = CalculateTiltAndSpread(targetList, out tiltSpread);

            var tiltFov = tiltSpread * videoFov;
            // The tilt spread is scaled by videoFov before comparing, the pan spread is used as
            // is, and the larger becomes fov.
            fov = tiltFov > panSpread ? tiltFov : panSpread;
        }

        public MapPoint TranslatePolarCoordinateToMap(Map map, TrackerUnit trackerUnit, PolarCoordinate target)
        {
            var distanceOnMap = target.Distance / map.Scale;

            // Inverse of CalculatePan: the relative bearing plus Direction is turned back into a
            // math angle (East = 0, counter-clockwise) for cos and sin.
            var angleToObject = DegreeToRadian(- (target.Angle +  trackerUnit.Direction) + 90);
            // Casting to int truncates toward zero, so the point can be up to one pixel short in
            // each coordinate.
            var x = (int)(distanceOnMap * Math.Cos(angleToObject));
            var y = (int)(distanceOnMap * Math.Sin(angleToObject));

            // Y is subtracted because map Y grows downward. Example: angle 0, Direction 0, 10 m at
            // scale 1 gives x 0, y 10, so the point is 10 pixels straight up (north).
            return new MapPoint(trackerUnit.Location.X + x, trackerUnit.Location.Y - y);
        }

        private static double CalculatePanAndSpread(List<ObjectTrackingData> objectList, out double panSpread)
        {
            var angles = new List<double>();
            // Each target adds its left and right edge, so the spread covers every target's
            // margins, not just the centres.
            objectList.ForEach(o => angles.Add(o.PanAngle - o.PanMargin));
            objectList.ForEach(o => angles.Add(o.PanAngle + o.PanMargin));

            return CalculateMidAndSpread(angles, out panSpread);
        }

        private static double CalculateTiltAndSpread(List<ObjectTrackingData> objectList, out double tiltSpread)
        {
            var angles = new List<double>();
            // Top and bottom margins can differ, so each target adds its upper and lower edge
            // separately.
            objectList.ForEach(o => angles.Add(o.TiltAngle + o.TiltMarginTop));
            objectList.ForEach(o => angles.Add(o.TiltAngle - o.TiltMarginBottom));

            return CalculateMidAndSpread(angles, out tiltSpread);
        }

        private static double CalculateMidAndSpread(List<double> angles, out double spread)
        {
            // An empty target list makes Max throw InvalidOperationException, so at least one
            // target is needed.
            spread = angles.Max() - angles.Min();
            if (spread <= 180)
            {
                return angles.Min() + spread / 2;
            }

            // Find the mid and spread by recalculating small angles as angle + 360
            IList<double> recalculatedAngles = angles.Select(angle => angle < 0 ? angle + 360 : angle).ToList();
            var newSpread = recalculatedAngles.Max() - recalculatedAngles.Min();

            // Shifting negatives by 360 measures a group across the ±180 seam the short way.
            // Example: -170 and 170 give spread 340; shifted to 190 and 170 the spread is 20 and
            // the middle 180. If the shift does not shrink the spread, the first midpoint is kept.
            if (newSpread >= spread)
            {
                return angles.Min() + spread / 2;
            }

            spread = newSpread;
            return recalculatedAngles.Min() + spread / 2;
        }

        private static double CalculateMapDistance(MapPoint point1, MapPoint point2)
        {
            var toPoint = new MapPoint(point2.X - point1.X, point2.Y - point1.Y);
            // Int math here; a distance squared above int.MaxValue would overflow, which is only
            // reached at about 32768 pixels in both x and y.
            return Math.Sqrt(toPoint.X * toPoint.X + toPoint.Y * toPoint.Y);
        }

        /// <summary>
        /// Calculates the angle between two map points
        /// </summary>
        /// <param name="point1">The first point.</param>
        /// <param name="point2">The second point.</param>
        /// <returns>
        /// Where North = 0 with increasing angle towards East i.e., clock-wise
        /// </returns>
        private static double CalculateAngle(MapPoint point1, MapPoint point2)
        {
            // point1.Y minus point2.Y because map Y grows downward; a target straight above the
            // unit on the map gives 90.
            return RadianToDegree(Math.Atan2(point1.Y - point2.Y, point2.X - point1.X));
        }

        private static double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }

        private static double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }
    }
}
