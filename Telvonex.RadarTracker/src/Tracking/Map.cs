using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Tracking
{
    /// <summary>
    /// Bird's eye view map that is used for projecting coordinates onto cameras for tracking
    /// </summary>
    /// <seealso cref="ITrackerService" />
    public class Map
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Map"/> class.
        /// </summary>
        public Map()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Map"/> class.
        /// </summary>
        /// <param name="imageLocation">The image location.</param>
        public Map(string imageLocation)
        {
            // The path is kept as given; it is read relative to the directory of the containing
            // XML file.
            ImageLocation = imageLocation;
        }

        /// <summary>
        /// Gets or sets the image location on disk.
        /// </summary>
        /// <value>
        /// The file location relative to the directory of the containing XML file.
        /// </value>
        [XmlAttribute(AttributeName = "imageLocation")]
        public string ImageLocation { get; set; }

        /// <summary>
        /// Gets or sets the width of the map in pixels.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the map in pixels.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the scale in meters per pixel.
        /// </summary>
        /// <value>
        /// The scale.
        /// </value>
        public double Scale { get; set; }
    }
}
