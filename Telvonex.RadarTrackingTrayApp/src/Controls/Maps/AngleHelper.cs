/*
 * Converts angles between radians and degrees, and turns a compass direction into a Cartesian
 * angle by subtracting 90 degrees, so a direction of 90 becomes 0.
 */
using System;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
	internal static class AngleHelper
	{
		public static double RadianToDegree(double angle)
		{
			return angle * (180.0 / Math.PI);
		}

		public static double DegreeToRadian(double angle)
		{
			return angle * (Math.PI / 180.0);
		}

        public static double GetCartesianAngle(double direction)
        {
            // Compensate for the Cartesian angle system and North shift.
            const double angleShift = -90;

            return direction + angleShift;
        }
    }
}
