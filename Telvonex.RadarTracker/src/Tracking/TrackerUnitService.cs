/*
 * Builds the addresses that reach a tracker unit's device: web pages, a JPEG thumbnail, MJPEG and
 * RTSP video, analytics and PTZ status streams, and the PTZ control script. Two private builders
 * set host, scheme and port: HTTPS with HttpsPort when the ForceHttps flag is set, otherwise HTTP
 * with HttpPort. The RTSP builder follows the same rule with axrtsphttp or axrtsphttps schemes and
 * a path chosen by VAPIX version. Public methods then add the path and query for each stream.
 * GetPtzInfoAsync reads the field-angle limits from the device on a worker task.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RadarTracker.Enums;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Video;

#pragma warning disable 1591

namespace Telvonex.RadarTracker.Tracking
{
    public class TrackerUnitService : ITrackerUnitService
    {
        public Uri GetDeviceAddress(TrackerUnit trackerUnit)
        {
            // Only scheme, host and port are set, so this is the device's root address.
            return GetHttpUrlBuilder(trackerUnit).Uri;
        }

        public Uri GetThumbnailUrl(TrackerUnit trackerUnit)
        {
            // Repeats the scheme and port choice of GetHttpUrlBuilder instead of calling it, so a
            // change to that rule must be made here too; the camera is picked by VideoPort.
            var uriBuilder = new UriBuilder
            {
                Host = trackerUnit.Device.Host,
                Path = "/telvonex-cgi/jpg/image.cgi",
                Query = "clock=0&date=0&overlayimage=0&text=0&camera=" + trackerUnit.VideoPort
            };

            if (trackerUnit.Device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
            {
                uriBuilder.Scheme = "https://";
                uriBuilder.Port = trackerUnit.Device.HttpsPort;
            }
            else
            {
                uriBuilder.Scheme = "http://";
                uriBuilder.Port = trackerUnit.Device.HttpPort;
            }

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Gets the video URL.
        /// </summary>
        /// <param name="trackerUnit">The tracker unit.</param>
        /// <param name="resolution">The video resolution.</param>
        /// <returns>The video URL.</returns>
        public Uri GetVideoUrl(TrackerUnit trackerUnit, VideoResolution resolution)
        {
            var uriBuilder = GetRtspUrlBuilder(trackerUnit);

            // Vapix2 devices already carry the camera in the path built by GetRtspUrlBuilder, so
            // they get no query; other versions get H.264 with audio off for the VideoPort camera.
            if (trackerUnit.Device.VapixVersion != VapixVersions.Vapix2)
            {
                // A null resolution leaves the parameter out; otherwise the resolution's ToString
                // text follows "&resolution=".
                var resolutionArgument = resolution != null ? $"&resolution={resolution}" : string.Empty;
                uriBuilder.Query = "videocodec=h264" + "&camera=" + trackerUnit.VideoPort +
                                   resolutionArgument + "&audio=0";
            }

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Gets the video HTTP URL.
        /// </summary>
        /// <param name="trackerUnit">The tracker unit.</param>
        /// <param name="resolution">The video resolution.</param>
        /// <returns>The video HTTP URL.</returns>
        public Uri GetVideoHttpUrl(TrackerUnit trackerUnit, VideoResolution resolution)
        {
            var uriBuilder = GetHttpUrlBuilder(trackerUnit);

            // Both branches set the same path; only non-Vapix2 devices get the camera and
            // resolution query.
            if (trackerUnit.Device.VapixVersion == VapixVersions.Vapix2)
            {
                uriBuilder.Path = "/telvonex-cgi/mjpg/video.cgi";
            }
            else
            {
                uriBuilder.Path = "/telvonex-cgi/mjpg/video.cgi";
                var resolutionArgument = resolution != null ? $"&resolution={resolution}" : string.Empty;
                uriBuilder.Query = "camera=" + trackerUnit.VideoPort + resolutionArgument;
            }

            return uriBuilder.Uri;
        }

        public Uri GetRadarHttpUrl(TrackerUnit trackerUnit, VideoResolution selectedResolution)
        {
            var uriBuilder = GetHttpUrlBuilder(trackerUnit);

            uriBuilder.Path = "/telvonex-cgi/mjpg/video.cgi";
            var resolutionArgument = selectedResolution != null ? $"&resolution={selectedResolution}" : string.Empty;
            // Selects the camera by RadarPort instead of VideoPort and has no VAPIX version check.
            uriBuilder.Query = "camera=" + trackerUnit.RadarPort + resolutionArgument;

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Gets the analytics URL.
        /// </summary>
        /// <param name="trackerUnit">The tracker unit.</param>
        /// <param name="includeEvents">When <c>true</c> metadata events are included</param>
        /// <param name="eventTopicFilter">Optional event topic filter</param>
        /// <returns>The analytics stream URL.</returns>
        /// <exception cref="System.NotSupportedException">Thrown when the device does not support analytics streams.</exception>
        public Uri GetAnalyticsUrl(TrackerUnit trackerUnit, bool includeEvents, string eventTopicFilter = "")
        {
            // Only Vapix3 devices are accepted; any other version throws before a URL is built.
            if (trackerUnit.Device.VapixVersion != VapixVersions.Vapix3)
            {
                throw new NotSupportedException($"Analytics streams not supported for VAPIX version {trackerUnit.Device.VapixVersion}");
            }

            var uriBuilder = GetRtspUrlBuilder(trackerUnit);

            // Radar units stream analytics from RadarPort, and every other unit type streams from
            // VideoPort.
            var selectedCameraPort = trackerUnit.TrackerUnitType == TrackerUnitType.Radar ? trackerUnit.RadarPort : trackerUnit.VideoPort;

            var query = "camera=" + selectedCameraPort + "&video=0&audio=0&analytics=polygon";
            if (includeEvents)
            {
                query += "&event=on";
                // The filter text is appended as given; a null or empty filter adds no eventtopic.
                if (!string.IsNullOrEmpty(eventTopicFilter))
                {
                    query += "&eventtopic=" + eventTopicFilter;
                }
            }

            uriBuilder.Query = query;
            return uriBuilder.Uri;
        }

        public Uri GetPtzStatusUrl(TrackerUnit trackerUnit)
        {
            if (trackerUnit.Device.VapixVersion != VapixVersions.Vapix3)
            {
                throw new NotSupportedException($"PTZ status stream not supported for VAPIX version {trackerUnit.Device.VapixVersion}");
            }

            var uriBuilder = GetRtspUrlBuilder(trackerUnit);
            // No camera parameter is set; pan and tilt are requested in degrees, with video and
            // audio off.
            uriBuilder.Query = "ptz=all&video=0&audio=0&ptz_pantilt_coordinate_space=degrees";
            return uriBuilder.Uri;
        }

        public Uri GetPtzControlUrl(TrackerUnit trackerUnit)
        {
            var uriBuilder = GetHttpUrlBuilder(trackerUnit);
            uriBuilder.Path = "/telvonex-cgi/com/ptz.cgi";

            return uriBuilder.Uri;
        }

        public Uri GetSettingsPageUrl(TrackerUnit trackerUnit)
        {
            var uriBuilder = GetHttpUrlBuilder(trackerUnit);
            // Adds the fragment "settings" to the device root, so the address ends in #settings.
            uriBuilder.Fragment = "settings";

            return uriBuilder.Uri;
        }

        public Uri GetSchedulesPageUrl(TrackerUnit trackerUnit)
        {
            var uriBuilder = GetHttpUrlBuilder(trackerUnit);
            uriBuilder.Path = "/operator/schedules.shtml";
            // The text after # is placed in Query here rather than set through Fragment.
            uriBuilder.Query = "aca=yes#settings/system/tools/events";

            return uriBuilder.Uri;
        }

        public Task<PtzInfo> GetPtzInfoAsync(TrackerUnit trackerUnit, CancellationToken ct)
        {
            // The parameter read runs on a thread-pool task, so the caller awaits it instead of
            // blocking.
            return Task.Run(() =>
            {
                IDeviceService deviceService = new DeviceService();

                // The token passed in cancels the task before it starts and the read itself.
                var parameters = deviceService.ReadParameters(trackerUnit.Device, "PTZ.Limit.L1", ct);

                // If the min or max angle is missing, the result is an empty PtzInfo with every
                // limit at 0, not an exception.
                if (!parameters.TryGetValue("PTZ.Limit.L1.MinFieldAngle", out string minFieldOfViewString))
                {
                    return new PtzInfo();
                }

                // Parsed with the invariant culture and divided by 10, so "25" becomes 2.5; a
                // non-numeric value throws FormatException, which surfaces through the task.
                var minFieldOfView = Convert.ToDouble(minFieldOfViewString, CultureInfo.InvariantCulture) / 10.0;

                if (!parameters.TryGetValue("PTZ.Limit.L1.MaxFieldAngle", out string maxFieldOfViewString))
                {
                    return new PtzInfo();
                }

                var maxFieldOfView = Convert.ToDouble(maxFieldOfViewString, CultureInfo.InvariantCulture) / 10.0;

                // This constructor also sets OnvifOpticalZoomLimit to 1.
                return new PtzInfo(minFieldOfView, maxFieldOfView);
            }, ct);
        }

        private static UriBuilder GetHttpUrlBuilder(TrackerUnit trackerUnit)
        {
            // Path and query are left empty for each caller to fill in.
            var uriBuilder = new UriBuilder() { Host = trackerUnit.Device.Host };

            if (trackerUnit.Device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
            {
                uriBuilder.Scheme = "https://";
                uriBuilder.Port = trackerUnit.Device.HttpsPort;
            }
            else
            {
                uriBuilder.Scheme = "http://";
                uriBuilder.Port = trackerUnit.Device.HttpPort;
            }

            return uriBuilder;
        }

        private static UriBuilder GetRtspUrlBuilder(TrackerUnit trackerUnit)
        {
            // Vapix2 devices carry the camera in the path /mpeg4/VideoPort/media.amp; other
            // versions share one path and select the camera in the query.
            var uriBuilder = new UriBuilder()
            {
                Host = trackerUnit.Device.Host,
                Path = trackerUnit.Device.VapixVersion == VapixVersions.Vapix2 ?
                $"/mpeg4/{trackerUnit.VideoPort}/media.amp" :
                    "/telvonex-media/media.amp"
            };

            // The RTSP schemes follow the same ForceHttps rule and ports as the HTTP builder.
            if (trackerUnit.Device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
            {
                uriBuilder.Scheme = "axrtsphttps://";
                uriBuilder.Port = trackerUnit.Device.HttpsPort;
            }
            else
            {
                uriBuilder.Scheme = "axrtsphttp://";
                uriBuilder.Port = trackerUnit.Device.HttpPort;
            }

            return uriBuilder;
        }
    }
}
