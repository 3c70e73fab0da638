using System.Linq;
using Telvonex.RadarTracker.Radar;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Configuration
{
    public static class TrackerConfigurationExtensions
    {
        /// <summary>
        /// Verifies that the given control group has radar configured
        /// </summary>
        /// <param name="controlGroup">ControlGroup to verify</param>
        /// <returns>True if control group has radar</returns>
        public static bool VerifyControlGroupHasRadar(this ControlGroup controlGroup)
        {
            // A null RadarList gives null from the comparison, which counts as false.
            return controlGroup.RadarList?.Count > 0;
        }

        /// <summary>
        /// Verifies if radar is considered configured: has at least one radar and that radar is marked as configured.
        /// </summary>
        /// <param name="controlGroup"></param>
        /// <returns>True if radar is configured</returns>
        public static bool VerifyRadarIsConfigured(this ControlGroup controlGroup)
        {
            // Only the first radar is checked. A null or empty list gives false.
            return controlGroup.RadarList?.FirstOrDefault()?.IsConfigured ?? false;
        }
    }
}
