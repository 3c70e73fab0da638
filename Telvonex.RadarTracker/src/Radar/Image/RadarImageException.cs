/*
 * Carries a device error reply as an exception. For example, message "Busy" with code 3 reads
 * "Busy (Code: 3)".
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using System;

    [Serializable]
    public class RadarImageException : Exception
    {
        public RadarImageException(ResponseError error)
            : base($"{error.Message} (Code: {error.Code})")
        {
        }
    }
}
