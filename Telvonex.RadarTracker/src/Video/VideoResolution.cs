/*
 * Serializable width and height pair, written as the XML attributes "width" and "height". ToString
 * gives a form such as "1920x1080". The parameterless constructor lets XmlSerializer create
 * instances.
 */
using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Video
{
  [System.Serializable]
  public class VideoResolution
  {
    public VideoResolution()
    {
    }

    public VideoResolution(int width, int height)
    {
      Width = width;
      Height = height;
    }

    [XmlAttribute(AttributeName = "width")]
    public int Width { get; set; }

    [XmlAttribute(AttributeName = "height")]
    public int Height { get; set; }

    public override string ToString()
    {
      return $"{Width}x{Height}";
    }
  }
}
