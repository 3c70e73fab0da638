/*
 * Lists the object classes a filter can select, each written to XML under its member name.
 */
using Telvonex.RadarTracker.Radar.Analytics;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Configuration
{
    public enum ObjectClassFilter
    {
        [XmlEnum("All")] All = 0,
        [XmlEnum("Human")] Human = 1,
        [XmlEnum("Vehicle")] Vehicle = 2    
    };
}
