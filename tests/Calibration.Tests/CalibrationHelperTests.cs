/*
 * Checks CalibrationHelper against hand-worked geometry: camera height from one calibration point
 * and from two, and pitch and roll recovered from two points that PointSeenWith builds for a known
 * height, pitch and roll, including the degenerate case of two points at the same pan.
 */
using System;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Calibration;
using Xunit;

namespace Calibration.Tests
{
    public class CalibrationHelperTests
    {
        /// <summary>
        /// The expected 11.547 is 20 × tan 30° = 20 × 0.57735.
        /// </summary>
        [Theory]
        [InlineData(20, -30, 11.547)] // the sign of the tilt is ignored
        public void CameraHeightFollowsDistanceAndTilt(double distance, double tilt, double expected)
        {
            Assert.Equal(expected, CalibrationHelper.CalculateCameraHeight(new CalibrationPoint(0, tilt, distance)), 3);
        }

        [Fact]
        public void CameraHeightFromTwoPointsIsTheirAverage()
        {
            // By the single-point rule above (distance × tan |tilt|), each point at −45° gives a
            // height equal to its distance, 10 and 20, so the average is 15.
            var near = new CalibrationPoint(0, -45, 10);
            var far = new CalibrationPoint(90, -45, 20);
            Assert.Equal(15.0, CalibrationHelper.CalculateCameraHeight(near, far), 6);
        }

        [Fact]
        public void PitchAndRollAreRecoveredFromTwoPoints()
        {
            const double height = 5, pitch = 2, roll = -1;
            var first = PointSeenWith(30, 20, height, pitch, roll);
            // Pans 30 and 120 lie 90° apart, which is the IntersectionAngle checked below.
            var second = PointSeenWith(120, 30, height, pitch, roll);

            (double p, double r) = CalibrationHelper.CalculateCameraPitchAndRoll(height, first, second, out PtzCalibrationInfo info);

            Assert.Equal(pitch, p, 6);
            Assert.Equal(roll, r, 6);
            Assert.Equal(2, info.CalibrationPoints.Count);
            Assert.Equal(90, info.IntersectionAngle, 6);
        }

        [Fact]
        public void PointsAtOnePanGiveNoPitchAndRoll()
        {
            // The wizard reports a failed calibration for a NaN or out-of-range result.
            var first = PointSeenWith(30, 20, 5, 2, -1);
            // With both points at pan 30, the cos and sin weights on pitch and roll are the same,
            // so the two points give one equation for two unknowns.
            var second = PointSeenWith(30, 30, 5, 2, -1);

            (double p, double r) = CalibrationHelper.CalculateCameraPitchAndRoll(5, first, second, out _);

            Assert.True(double.IsNaN(p) || double.IsInfinity(p) || Math.Abs(p) > 100);
            Assert.True(double.IsNaN(r) || double.IsInfinity(r) || Math.Abs(r) > 100);
        }

        /// <summary>The tilt a camera tipped by pitch and roll reports for a ground point.</summary>
        private static CalibrationPoint PointSeenWith(double pan, double distance, double height, double pitch, double roll)
        {
            // For a level camera the tilt is atan(distance / height) in degrees minus 90; for
            // example, distance 20 and height 5 give 75.96 − 90 = −14.04. The pitch and roll
            // error, weighted by cos and sin of the pan, is taken off before that.
            double rad = Math.PI / 180;
            double error = Math.Cos(pan * rad) * pitch * rad + Math.Sin(pan * rad) * roll * rad;
            double tilt = (Math.Atan2(distance, height) - error) / rad - 90;
            return new CalibrationPoint(pan, tilt, distance);
        }
    }
}
