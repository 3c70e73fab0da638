using System;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Xunit;

namespace Telvonex.RadarTracker.Tests
{
    public class TrackerUnitUrlTests
    {
        private readonly TrackerUnitService trackerUnitService = new TrackerUnitService();

        private static TrackerUnit Unit(int vapixVersion, TrackerUnitType type = TrackerUnitType.Radar) =>
            new TrackerUnit(new Device("127.0.0.1", "RADAR000001", "STANDIN", 8081, 8443, SecurityFlags.ForceDigest) { VapixVersion = vapixVersion },
                "1", "unit", type) { RadarPort = "2" };

        [Fact]
        public void Vapix3StreamsUseTheSharedMediaPathAndTheRadarPort()
        {
            var analytics = trackerUnitService.GetAnalyticsUrl(Unit(3), true, "topic");
            var ptz = trackerUnitService.GetPtzStatusUrl(Unit(3, TrackerUnitType.Camera));

            // A radar unit takes camera=2 from RadarPort, and with events on the requested topic
            // is appended last.
            Assert.Equal("axrtsphttp://127.0.0.1:8081/telvonex-media/media.amp?camera=2&video=0&audio=0&analytics=polygon&event=on&eventtopic=topic", analytics.ToString());
            Assert.Equal("axrtsphttp://127.0.0.1:8081/telvonex-media/media.amp?ptz=all&video=0&audio=0&ptz_pantilt_coordinate_space=degrees", ptz.ToString());
            // A camera unit uses its own "1" rather than RadarPort.
            Assert.Contains("camera=1&", trackerUnitService.GetAnalyticsUrl(Unit(3, TrackerUnitType.Camera), false).ToString());
        }

        [Fact]
        public void Vapix2HasNoMetadataStreamsAndPutsThePortInThePath()
        {
            // Below VapixVersion 3 neither metadata stream can be built, and both calls throw
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => trackerUnitService.GetAnalyticsUrl(Unit(2), false));
            Assert.Throws<NotSupportedException>(() => trackerUnitService.GetPtzStatusUrl(Unit(2)));
            // Version 2 puts port 1 into the path, while version 3 passes it as camera=1 on the
            // shared path together with the H.264 codec.
            Assert.Equal("axrtsphttp://127.0.0.1:8081/mpeg4/1/media.amp", trackerUnitService.GetVideoUrl(Unit(2), null).ToString());
            Assert.Equal("axrtsphttp://127.0.0.1:8081/telvonex-media/media.amp?videocodec=h264&camera=1&audio=0", trackerUnitService.GetVideoUrl(Unit(3), null).ToString());
        }
    }
}
