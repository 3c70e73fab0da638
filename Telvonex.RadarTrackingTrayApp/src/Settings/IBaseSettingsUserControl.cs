using Telvonex.RadarTracker.Configuration;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// Contract shared by settings user controls, so the main settings form can load, save and
    /// reset each one the same way.
    /// </summary>
    internal interface IBaseSettingsUserControl
    {
        /// <summary>
        /// When a value changes on the UI then this event is fired. So the main settings form knows that the settings have been changed
        /// </summary>
        event System.EventHandler OnValueChanged;

        /// <summary>
        /// Loads the settings from the current settings-object
        /// </summary>
        void LoadSettings();

        /// <summary>
        /// Saves the settings from UI to the settings object
        /// </summary>
        void SaveSettings();

        /// <summary>
        /// Resets all parameters to the default values (factory settings)
        /// </summary>
        void ResetToDefault();
    }
}
