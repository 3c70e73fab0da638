/*
 * Loads and saves the global Parameters and a Configuration as XML through XmlSerializer, and
 * decides whether a control group has enough configured devices. The parameter methods read and
 * write UserSettings.Parameters directly, while the configuration methods take or return the
 * object.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{
    public class ConfigurationService : IConfigurationService
    {
        public void LoadParametersFromXML(string file)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(Parameters));
            using (TextReader tr = new StreamReader(file))
            {
                UserSettings.Parameters = (Parameters)deserializer.Deserialize(tr);
                // Whatever tracking parameters the file held are replaced with a fresh default
                // instance, so they are never taken from the XML.
                UserSettings.Parameters.TrackingParameters = new Tracking.TrackingParameters();
            }
        }

        public void SaveParametersToXML(string file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Parameters));
            using (TextWriter tw = new StreamWriter(file))
            {
                serializer.Serialize(tw, UserSettings.Parameters);
            }
        }

        public Configuration LoadConfigurationFromXML(string file)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(Configuration));
            using (TextReader tr = new StreamReader(file))
            {
                return (Configuration)deserializer.Deserialize(tr);
            }
        }

        public void SaveConfigurationToXML(string file, Configuration configuration)
        {
            // Validation runs before the StreamWriter is created, so an exception here leaves an
            // existing file untouched, whereas creating the writer truncates it.
            ValidateConfiguration(configuration);

            XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
            using (TextWriter tw = new StreamWriter(file))
            {
                serializer.Serialize(tw, configuration);
            }
        }

        /// <summary>
        /// Returns true only when the first radar in RadarList is configured and at least one
        /// camera is. An empty radar list or camera list gives false, and radars after the first
        /// are not checked.
        /// </summary>
        public bool IsControlGroupConfigured(ControlGroup controlGroup)
        {
            Tracking.TrackerUnit trackerUnit = (from t in controlGroup.RadarList select t).FirstOrDefault();
            if (trackerUnit == null)
            {
                return false;
            }

            if (!trackerUnit.IsConfigured)
            {
                return false;
            }

            foreach (Tracking.TrackerUnit camera in controlGroup.CameraList)
            {
                if (camera.IsConfigured)
                {
                    return true;
                }
            }

            return false;
        }

        private void ValidateConfiguration(Configuration configuration)
        {
        }
    }
}
