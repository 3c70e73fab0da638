namespace Telvonex.RadarTracker.Metadata.Analytics
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Xml.Serialization;

    /// <summary>
    /// One detected object in a frame. The velocity and creation time carry no XML mapping and are
    /// filled elsewhere.
    /// </summary>
    [XmlType("Object")]
    public class FrameObject
    {
        /// <summary>
        /// Gets or sets the ObjectId
        /// </summary>
        [XmlAttribute(AttributeName = "ObjectId")]
        public int ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Appearance"/> of the detected object
        /// </summary>
        [XmlElement("Appearance")]
        public Appearance Appearance { get; set; }


        /// <summary>
        /// Gets or sets the object's velocity in the X-direction
        /// </summary>
        public double VelocityX { get; set; }

        /// <summary>
        /// Gets or sets the object's velocity in the Y-direction
        /// </summary>
        public double VelocityY { get; set; }

        /// <summary>
        /// Gets or sets the creation time
        /// </summary>
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Builds a one-line log text; throws if Appearance, Shape or CenterOfGravity is null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder loggMessage = new StringBuilder();
            loggMessage.AppendFormat(
                CultureInfo.InvariantCulture,
                "Object ID:{0} ",
                this.ObjectId);
            // Doubled braces print literal braces, so the result reads like "CenterOfGravity: {0.5
            // 0.25} ".
            loggMessage.Append(
                string.Format(CultureInfo.InvariantCulture, "CenterOfGravity: {{{0} {1}}} ", this.Appearance.Shape.CenterOfGravity.X, this.Appearance.Shape.CenterOfGravity.Y));
            loggMessage.AppendFormat(
                CultureInfo.InvariantCulture,
                "Velocity: {{{0:0.000} {1:0.000}}} ",
                this.VelocityX,
                this.VelocityY);
            // Age uses local time against CreationTime, so it is only right if CreationTime is set
            // in local time too; for example 1.5 seconds old prints "Age: 1.5 ".
            loggMessage.AppendFormat(
                CultureInfo.InvariantCulture,
                "Age: {0:0.0} ",
                (DateTime.Now - this.CreationTime).TotalSeconds);
            return loggMessage.ToString();
        }

    }
}
