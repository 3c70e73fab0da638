/*
 * Serializable calibration data: an intersection angle and a list of points. Each point pairs a
 * pan angle with a tilt error at a distance. The list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Tracking
{
  [Serializable]
  public class PtzCalibrationPoint
  {
    public PtzCalibrationPoint()
    {
    }

    public PtzCalibrationPoint(double pan, double tiltError, double distance)
    {
      Pan = pan;
      TiltError = tiltError;
      Distance = distance;
    }

    public double Pan { get; set; }

    public double TiltError { get; set; }

    public double Distance { get; set; }
  }

  [Serializable]
  public class PtzCalibrationInfo
  {
    public double IntersectionAngle { get; set; }

    public List<PtzCalibrationPoint> CalibrationPoints { get; set; } = new List<PtzCalibrationPoint>();
  }
}
