/*
 * Contract for XML persistence of parameters and configurations, and for checking whether a
 * control group is ready; ConfigurationService implements it.
 */
namespace Telvonex.RadarTracker.Configuration
{
    public interface IConfigurationService
    {
        void LoadParametersFromXML(string file);
        void SaveParametersToXML(string file);
        Configuration LoadConfigurationFromXML(string file);
        void SaveConfigurationToXML(string file, Configuration configuration);
        bool IsControlGroupConfigured(ControlGroup controlGroup);
    }
}
