/*
 * Folds incoming PTZ metadata messages into PtzState snapshots and derives the field of view from
 * zoom. UpdatePtzState copies the previous state and overwrites only what the message carries, so
 * a partial message keeps the older values. UpdateFieldOfView relies on Zoom already being set on
 * the state.
 */
using Telvonex.RadarTracker.MetadataFormat.Ptz;
using System;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Ptz
{
  public class PtzStateService : IPtzStateService
  {
    public PtzState UpdatePtzState(PtzState oldPtzState, PtzMessage newPtzMessage)
    {
      PtzState newPtzState;
      // With no prior state there is nothing to fall back on, so the first message must carry both
      // the pan/tilt and the zoom position.
      if (oldPtzState == null)
      {
        newPtzState = new PtzState();
        if (newPtzMessage?.PanTiltPosition == null || newPtzMessage?.ZoomPosition == null)
        {
          throw new IncompleteMetadataException();
        }
      }
      else
      {
        newPtzState = new PtzState(oldPtzState);
      }

      newPtzState.RemoteTimestamp = newPtzMessage.UtcTime;
      newPtzState.LocalTimestamp  = DateTime.Now;

      if (newPtzMessage?.PanTiltStatus.HasValue == true)
      {
        newPtzState.IsPanTiltMoving =
          newPtzMessage.PanTiltStatus.Value == MoveStatus.Moving;
      }

      if (newPtzMessage?.ZoomStatus.HasValue == true)
      {
        newPtzState.IsZoomMoving =
          newPtzMessage.ZoomStatus.Value == MoveStatus.Moving;
      }

      // Positions not flagged as coming from the device leave the copied values in place.
      if (newPtzMessage.PanTiltPosition?.HasValueFromDevice == true)
      {
        newPtzState.Pan  = newPtzMessage.PanTiltPosition.X;
        newPtzState.Tilt = newPtzMessage.PanTiltPosition.Y;
      }

      if (newPtzMessage.ZoomPosition?.HasValueFromDevice != true) 
        return newPtzState;
      
      // A zoom of practically zero is logged and skipped, and the new state keeps the previous
      // zoom.
      if (Math.Abs(newPtzMessage.ZoomPosition.X) < 0.0001)
      {
        Log.Warn("Zoom is to low keeping old value. Ignoring new value: " + newPtzMessage.ZoomPosition.X);
        return newPtzState;
      }
      newPtzState.Zoom = CalculateZoom(newPtzMessage.ZoomPosition.X);
      
      return newPtzState;
    }

    public PtzState UpdateFieldOfView(PtzState ptzState, PtzInfo ptzInfo)
    {
      // Only optical zoom limits of 0.5 or 1, within 0.0001, are accepted.
      if (Math.Abs(ptzInfo.OnvifOpticalZoomLimit - 0.5) > 0.0001
          && Math.Abs(ptzInfo.OnvifOpticalZoomLimit - 1) > 0.0001)
      {
        throw new FieldOfViewException("Cannot calculate field-of-view. Unexpected value of OnvifOpticalZoomLimit: " +
                                       ptzInfo.OnvifOpticalZoomLimit);
      }

      // ONVIF zoom is scaled by the optical limit into 0..1 and then mapped linearly to
      // magnification. With limit 1, zoom 0.5, max 60 and min 3: the factor is 19, the effective
      // zoom is 10.5, and the field of view is 60 / 10.5 ≈ 5.71.
      var onvifNormalizedTele = ptzState.Zoom / ptzInfo.OnvifOpticalZoomLimit;
      var zoomFactor          = ptzInfo.MaxFieldOfView / ptzInfo.MinFieldOfView - 1;
      var effectiveZoom       = onvifNormalizedTele * zoomFactor + 1;
      // The passed state is changed in place and also returned.
      ptzState.FieldOfView = ptzInfo.MaxFieldOfView / effectiveZoom;
      return ptzState;
    }

    private static double CalculateZoom(double value)
    {
      return value;
    }
  }
}
