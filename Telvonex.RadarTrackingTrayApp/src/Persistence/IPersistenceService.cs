namespace Telvonex.RadarTrackingTrayApp.Persistence
{
	internal interface IPersistenceService
	{
		/// <summary>
		/// Loads all book-keeping/configuration/calibration related parameters (from xml/settings file and from the RadarTracker.dll as well).
		/// </summary>
		void LoadParameters();

		/// <summary>
		/// Saves all book-keeping/configuration/calibration related parameters (to xml/settings file and to the RadarTracker.dll as well).
		/// </summary>
		void SaveParameters();

		/// <summary>
		/// Resets all book-keeping/configuration/calibration related parameters and removes all configuration/book-kepping files. Use it carefully!
		/// </summary>
		void ResetParameters();

		/// <summary>
		/// Loads the tracker configuration object, as opposed to the parameters handled by
		/// LoadParameters.
		/// </summary>
		RadarTracker.Configuration.TrackerConfiguration LoadConfiguration();
		/// <summary>
		/// Persists the given tracker configuration.
		/// </summary>
		void SaveConfiguration(RadarTracker.Configuration.TrackerConfiguration configuration);
	}
}
