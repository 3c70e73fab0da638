/*
 * Holds the settings that are saved as XML: SimulationParameters carries defaults for a simulated
 * object stream, and Configuration is the root object, which stamps a version number and carries
 * the list of control groups.
 */
using Telvonex.RadarTracker.Tracking;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{
    public class SimulationParameters
    {
        public SimulationParameters()
        {
            Enable = false;
            SimulationFile = " ";
            MinNumObjects = 2;
            MaxNumObjects = 4;
            MaxVelocity = 0.25;
            ObjectAreaLocation = new PointF(0.2f, 0.2f);
            // Location and size are fractions, so the default area spans 0.2 to 1.0 on each axis.
            ObjectAreaSize = new SizeF(0.8f, 0.8f);
        }

        public bool Enable { get; set; }

        public string SimulationFile { get; set; }

        public int MinNumObjects { get; set; }

        public int MaxNumObjects { get; set; }

        public double MaxVelocity { get; set; }

        public PointF ObjectAreaLocation { get; set; }

        public SizeF ObjectAreaSize { get; set; }
    }

    public class Configuration
    {
        /// <summary>
        /// This field is static, so every new Configuration starts with this value. That includes
        /// the one XmlSerializer builds through the parameterless constructor before reading a
        /// file, so a file without a Version element keeps it.
        /// </summary>
        private static int configurationVersion = 1;

        public Configuration()
        {
            Version = configurationVersion;
            ControlGroups = new List<ControlGroup>();
        }

        /// <summary>
        /// Version of configuration to be used when change is made to classes that is incompatible with previous version
        /// that will result in failure when loading old configuration XML file.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Each list entry is written as a ControlGroup element inside the ControlGroups element.
        /// </summary>
        [XmlArrayItem("ControlGroup")]
        public List<ControlGroup> ControlGroups { get; set; }
    }
}
