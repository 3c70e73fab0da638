using Telvonex.RadarTracker.Configuration;

namespace Telvonex.RadarTrackingTrayApp.Persistance
{
    /// <summary>
    /// Reads and writes the user parameters and the tracking configuration.
    /// </summary>
    interface IPersistanceService
    {
        /// <summary>
        /// Load parameters
        /// </summary>
        void LoadParameters();

        /// <summary>
        /// Save parameters
        /// </summary>
        void SaveParameters();

        /// <summary>
        /// Reset parameters
        /// </summary>
        void ResetParameters();

        /// <summary>
        /// Loads the configuration.
        /// </summary>
        Configuration LoadConfiguration();

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        void SaveConfiguration(Configuration configuration);

    }
}
