/*
 * Builds the URIs for reaching a tracker unit: its address, thumbnail, video and radar streams,
 * analytics, PTZ status and control, and its settings and schedules pages. PtzInfo is the only
 * value loaded asynchronously, with a cancellation token.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RadarTracker.Video;

namespace Telvonex.RadarTracker.Tracking
{
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API, Serializable members")]
    public interface ITrackerUnitService
    {
        Uri GetDeviceAddress(TrackerUnit trackerUnit);

        Uri GetThumbnailUrl(TrackerUnit trackerUnit);

        /// <summary>
        /// For one resolution there are two video URIs, this one and GetVideoHttpUrl.
        /// </summary>
        Uri GetVideoUrl(TrackerUnit trackerUnit, VideoResolution resolution);

        Uri GetVideoHttpUrl(TrackerUnit trackerUnit, VideoResolution resolution);

        Uri GetRadarHttpUrl(TrackerUnit trackerUnit, VideoResolution selectedResolution);

        /// <summary>
        /// Takes includeEvents and an optional eventTopicFilter alongside the unit.
        /// </summary>
        Uri GetAnalyticsUrl(TrackerUnit trackerUnit, bool includeEvents, string eventTopicFilter = "");

        Uri GetPtzStatusUrl(TrackerUnit trackerUnit);

        Uri GetPtzControlUrl(TrackerUnit trackerUnit);

        Uri GetSettingsPageUrl(TrackerUnit trackerUnit);

        Uri GetSchedulesPageUrl(TrackerUnit trackerUnit);

        Task<PtzInfo> GetPtzInfoAsync(TrackerUnit trackerUnit, CancellationToken ct);
    }
}
