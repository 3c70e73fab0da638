/*
 * Raised when the field of view can't be derived from zoom.
 */
using System;

namespace Telvonex.RadarTracker.Tracking
{
  public class FieldOfViewException : Exception
  {
    public FieldOfViewException(string message) : base(message)
    {
    }
  }
}
