/*
 * Handler signature for video stream errors, details carried in VideoStreamErrorArgs.
 */
namespace Telvonex.RadarTrackingTrayApp.VideoStream
{
    public delegate void VideoStreamErrorHandler(object sender, VideoStreamErrorArgs e);
}
