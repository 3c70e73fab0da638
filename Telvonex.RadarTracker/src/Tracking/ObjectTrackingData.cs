/*
 * Holds a target's pan and tilt angles, plus angular margins that frame it. The margins are
 * computed from the distance and from the object size and spacing in TrackingParameters.
 */
using System;

namespace Telvonex.RadarTracker.Tracking
{
  /// <summary>
  ///   Helper structure to collect tracking data.
  ///   https://math.stackexchange.com/questions/2526096/how-to-calculate-the-pan-and-tilt-angles-of-a-camera-to-point-to-a-desired-point
  /// </summary>
  public class ObjectTrackingData
  {
    public ObjectTrackingData(double panAngle, double tiltAngle, double realDistanceMeters, TrackingParameters settings)
    {
      PanAngle = panAngle;
      TiltAngle = tiltAngle;
      RealDistanceMeters = realDistanceMeters;

      var halfObjectWidthMeters = settings.ObjectWidthMeters / 2;
      var halfObjectHeightMeters = settings.ObjectHeightMeters / 2;
      // The horizontal margin covers half the width plus side space. The vertical margins add head
      // space above and foot space below half the height.
      PanMargin = GetAngleFromLength(halfObjectWidthMeters + settings.SideSpaceMeters);
      TiltMarginTop = GetAngleFromLength(halfObjectHeightMeters + settings.HeadSpaceMeters);
      TiltMarginBottom = GetAngleFromLength(halfObjectHeightMeters + settings.FootSpaceMeters);
    }

    public double PanAngle { get; private set; }

    public double TiltAngle { get; private set; }

    public double PanMargin { get; private set; }

    public double TiltMarginTop { get; private set; }

    public double TiltMarginBottom { get; private set; }

    public object CustomData { get; set; }

    private double RealDistanceMeters { get; }

    private double GetAngleFromLength(double length)
    {
      // 90 − atan2(distance, length), in degrees, is the angle a length subtends at that distance.
      // At 10 m, a length of 10 m gives 45 degrees and 1 m gives about 5.7 degrees.
      return 90.0 - (Math.Atan2(RealDistanceMeters, length) * (180.0 / Math.PI));
    }
  }
}
