/*
 * Raised when a first PTZ message lacks its pan/tilt or zoom position.
 */
using System;

namespace Telvonex.RadarTracker.Ptz
{
  [Serializable]
  public class IncompleteMetadataException : Exception
  {
    public IncompleteMetadataException()
    {
    }
  }
}
