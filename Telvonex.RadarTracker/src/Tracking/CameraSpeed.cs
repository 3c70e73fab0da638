using System;
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Tracking
{
  [Serializable]
  public class CameraSpeed
  {
    /// <summary>
    /// Not serialized; true when any of pan, tilt or zoom differs from the default factor of 1.
    /// </summary>
    [XmlIgnore]
    public bool Enabled =>
      Math.Abs(Pan - 1) > 0.0001
      || Math.Abs(Tilt - 1) > 0.0001
      || Math.Abs(Zoom - 1) > 0.0001;

    public double Pan { get; set ; } = 1;

    public double Tilt { get; set; } = 1;

    public double Zoom { get; set; } = 1;
  }
}
