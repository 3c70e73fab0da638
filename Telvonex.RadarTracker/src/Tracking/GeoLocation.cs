using System;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// The longitude and latitude of a location in the world. The data type serializes to/from XML documents onto the &lt GeoLocation >
    /// </summary>
    /// <example>
    /// Instantiating a new GeoLocation location
    /// <code language="cs">
    /// var newGeoLocation = new GeoLocation
    /// {
    ///     Longitude = 14.12450,
    ///     Latitude = 53.144870
    /// };
    /// </code>
    /// </example>
    /// <seealso cref="TrackerUnit"/>
    [Serializable]
    public class GeoLocation
    {
        /// <summary>
        /// Gets or sets the longitude value. Deserializes to &lt GeoLocation lon = "[value]" >
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        [XmlAttribute("lon")]
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets the latitude value. Deserializes to &lt GeoLocation lat = "[value]" >
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        [XmlAttribute("lat")]
        public double Latitude { get; set; }
    }
}
