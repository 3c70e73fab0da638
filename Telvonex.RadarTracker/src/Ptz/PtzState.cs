/*
 * Snapshot of a camera's PTZ position and motion, with the device's timestamp and the local
 * receive time. The copy constructor copies every field, which lets PtzStateService build a new
 * state from the previous one without changing it.
 */
using System;

namespace Telvonex.RadarTracker.Ptz
{
  [Serializable]
  public class PtzState
  {
    public PtzState()
    {
      // Timestamps stay at the DateTime default. Everything else starts at zero or not moving.
      IsPanTiltMoving = false;
      IsZoomMoving    = false;
      Pan      = 0;
      Tilt     = 0;
      Zoom     = 0;
      FieldOfView = 0;
    }

    public PtzState(PtzState ptzState)
    {
      RemoteTimestamp = ptzState.RemoteTimestamp;
      LocalTimestamp  = ptzState.LocalTimestamp;
      IsPanTiltMoving = ptzState.IsPanTiltMoving;
      IsZoomMoving    = ptzState.IsZoomMoving;
      Pan      = ptzState.Pan;
      Tilt     = ptzState.Tilt;
      Zoom     = ptzState.Zoom;
      FieldOfView = ptzState.FieldOfView;
    }

    public DateTime RemoteTimestamp { get; set; }
    public DateTime LocalTimestamp { get; set; }
    public double Pan { get; set; }
    public double Tilt { get; set; }
    public double Zoom { get; set; }
    public double FieldOfView { get; set; }
    public bool   IsPanTiltMoving { get; set; }
    public bool   IsZoomMoving { get; set; }

  }
}
