/*
 * Checks TrackerService's geometry on a pixel map: pan from bearing and heading, flat and slant
 * distance, tilt, pitch and roll compensation, polar coordinates, and framing several targets.
 * Unit places the tracker at (500, 500), 4 m above ground. Map y grows southward, so (400, 600)
 * lies south-west, and the maps use 0.1 m per pixel.
 */
using System;
using System.Collections.Generic;
using Telvonex.RadarTracker.Tracking;
using Xunit;

namespace Telvonex.RadarTracker.Tests
{
    public class TrackerMathTests
    {
        private readonly ITrackerService trackerService = new TrackerService();

        private static TrackerUnit Unit(double direction = 0, double height = 4) =>
            new TrackerUnit { Location = new MapPoint(500, 500), Direction = direction, HeightOverGround = height };

        [Theory]
        [InlineData(600, 500, 30, 60)]     // due east, heading 30: 90 - 30
        [InlineData(400, 600, 0, -135)]    // south-west, heading 0: 225 wraps to -135
        [InlineData(400, 500, 300, -30)]   // due west, heading 300: -90 - 300 = -390 wraps to -30
        public void PanIsBearingRelativeToHeadingWithinPlusMinus180(int x, int y, double direction, double expected)
        {
            var pan = trackerService.CalculatePan(Unit(direction), new MapPoint(x, y));

            // Whatever the heading, pan must come back wrapped into -180 to 180.
            Assert.InRange(pan, -180, 180);
            Assert.Equal(expected, pan, 6);
        }

        [Fact]
        public void TiltAimsAtHalfObjectHeightAndDistanceIsSlantRange()
        {
            var map = new Map { Width = 1000, Height = 1000, Scale = 0.1 };
            var target = new MapPoint(800, 500); // 300 px = 30 m east
            var parameters = new TrackingParameters { ObjectHeightMeters = 2 };

            // 30 m is the flat map distance; the real distance adds the 4 m height as the other
            // side of a right triangle: sqrt(900 + 16), about 30.27 m.
            Assert.Equal(30, trackerService.CalculateMapDistanceMeter(map, Unit(), target), 6);
            Assert.Equal(Math.Sqrt(30 * 30 + 4 * 4), trackerService.CalculateRealDistanceMeter(map, Unit(), target), 6);
            // Tilt aims at half the 2 m object height, a drop of 4 - 1 = 3 m over 30 m: atan2(-3,
            // 30), about -5.71 degrees.
            Assert.Equal(Math.Atan2(-3, 30) * 180 / Math.PI, trackerService.CalculateTilt(map, Unit(), target, parameters), 6);
        }

        [Theory]
        [InlineData(600, 400, -3.5355339)]  // pan 45: -(2 cos 45 + 3 sin 45), pitch and roll mixed
        public void PitchRollCompensationFollowsPan(int x, int y, double expectedAdjustment)
        {
            var map = new Map { Width = 1000, Height = 1000, Scale = 0.1 };
            var unit = Unit();
            unit.Pitch = 2;
            unit.Roll = 3;
            var target = new MapPoint(x, y);
            var plain = trackerService.CalculateTilt(map, unit, target,
                new TrackingParameters { ObjectHeightMeters = 2, UsePitchRollCompensation = false });
            var compensated = trackerService.CalculateTilt(map, unit, target,
                new TrackingParameters { ObjectHeightMeters = 2, UsePitchRollCompensation = true });

            // Only the difference is checked, so the plain tilt cancels out; at 45 degrees cos and
            // sin are both 0.7071, giving -(2 + 3) x 0.7071 = -3.5355.
            Assert.Equal(expectedAdjustment, compensated - plain, 6);
        }

        [Fact]
        public void PolarCoordinateLandsWherePanPointsBack()
        {
            var map = new Map { Width = 1000, Height = 1000, Scale = 0.1 };
            var unit = Unit(direction: 40);

            // PolarCoordinate(20, 30) is taken as 20 degrees of pan at 30 m, and the round trip
            // must give both numbers back, rounded to whole units.
            var point = trackerService.TranslatePolarCoordinateToMap(map, unit, new PolarCoordinate(20, 30));

            Assert.Equal(20, trackerService.CalculatePan(unit, point), 0);
            Assert.Equal(30, trackerService.CalculateMapDistanceMeter(map, unit, point), 0);
        }

        [Fact]
        public void PtzStateFramesEveryTargetAcrossTheMinus180Seam()
        {
            var parameters = new TrackingParameters();
            var targets = new List<ObjectTrackingData>
            {
                new ObjectTrackingData(170, -5, 30, parameters),
                new ObjectTrackingData(-170, -5, 30, parameters)
            };

            // The targets at 170 and -170 are only 20 degrees apart across the seam, so the
            // framing is expected to centre on 180 rather than 0.
            trackerService.CalculatePtzState(targets, 1, out var pan, out var tilt, out var fov);

            Assert.Equal(180, pan, 6);
            Assert.InRange(fov, 20, 90); // the short arc through 180, not the long way round
        }
    }
}
