/*
 * Outline of a detected object as repeated Point child elements, which MetadataService maps one by
 * one into output points.
 */
namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlType("Polygon")]
    public class Polygon
    {
        /// <summary>
        /// Gets points in polygon
        /// </summary>
        [XmlElement("Point")]
        public List<AnalyticsPoint> PointList { get; set; }
    }
}
