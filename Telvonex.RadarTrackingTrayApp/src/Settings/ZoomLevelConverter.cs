/*
 * Maps between a zoom level from 0 to 100 and the side, head and foot space of tracking
 * parameters. Each space shrinks linearly from its maximum at zoom 0 to zero at zoom 100.
 */
#nullable enable

using Telvonex.RadarTracker.Tracking;
using System;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal static class ZoomLevelConverter
    {
        // Side space: Space on the side of the signalling object [0.0 -> 10.0] meters.
        // Head space: Space on top of the signalling object [0.0 -> 5.0] meters.
        // Foot space: Space below the object [0.0 -> 2.5] meters (shoulders are probably not visible).

        #region Constants

        private const double SideSpaceMax = 10.0;
        private const double HeadSpaceMax = 5.0;
        private const double FootSpaceMax = 2.5;

        #endregion

        #region Methods

        /// <summary>
        /// Derived from side space alone and clamped to 0–100: 2.5 m gives factor 0.75 and zoom 75,
        /// and anything above 10 m gives 0.
        /// </summary>
        public static double GetZoomFactor(TrackingParameters trackingParameters)
        {
            double factor = 1.0 - trackingParameters.SideSpaceMeters / SideSpaceMax;
            return Math.Max(0.0, Math.Min(100.0, factor * 100.0));
        }

        /// <summary>
        /// Mutates and returns the same instance, rounding each space to one decimal: zoom 60 gives
        /// factor 0.4, so 4.0 m side, 2.0 m head and 1.0 m foot.
        /// </summary>
        public static TrackingParameters GetTrackingParameters(TrackingParameters trackingParameters, double zoomLevel)
        {
            var factor = 1.0 - zoomLevel / 100.0;
            trackingParameters.SideSpaceMeters = Math.Round(factor * SideSpaceMax, 1);
            trackingParameters.HeadSpaceMeters = Math.Round(factor * HeadSpaceMax, 1);
            trackingParameters.FootSpaceMeters = Math.Round(factor * FootSpaceMax, 1);
            return trackingParameters;
        }

        #endregion
    }
}
