/*
 * Carries a stream failure's message with two flags. One marks it as a settings problem rather
 * than a transient network fault; the other marks an HTTP error response.
 */
namespace Telvonex.RadarTrackingTrayApp.VideoStream
{
    public class VideoStreamErrorArgs
    {
        public VideoStreamErrorArgs(string message, bool isConfigurationError, bool isAccessDeniedError = false)
        {
            Message = message;
            IsConfigurationError = isConfigurationError;
            IsAccessDeniedError = isAccessDeniedError;
        }

        public string Message { get; }

        public bool IsConfigurationError { get; }

        public bool IsAccessDeniedError { get; }
    }
}
