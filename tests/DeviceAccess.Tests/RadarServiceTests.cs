/*
 * Checks the radar services (analytics filter areas, map image calibration, embedded tracking and
 * schedules) against the radar from StandInDevices. Several tests run twice, with
 * Radar.LegacyPaths on and off, and expect identical results both ways. Tests that need other
 * radar data, such as a different analytics configuration or clock, set it on Radar before calling
 * the service.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Radar.EmbeddedTracking;
using Telvonex.RadarTracker.Radar.Image;
using Telvonex.RadarTracker.Radar.Schedules;
using Telvonex.RadarTracker.Tracking;
using Xunit;

namespace DeviceAccess.Tests
{
    public class RadarServiceTests : StandInDevices
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task LoadFilterAreaList_ReadsIncludeExcludeAndCrosslines_AlsoFromOlderFirmware(bool legacyPaths)
        {
            Radar.LegacyPaths = legacyPaths;

            // default passes an empty cancellation token.
            var areas = await new RadarAnalyticsService().LoadFilterAreaListAsync(RadarDevice(), default);

            // The areas are expected in the radar's order: include, then exclude, then crossline.
            Assert.Equal(new[] { FilterAreaType.Include, FilterAreaType.Exclude, FilterAreaType.Crossline }, areas.Select(a => a.Type).ToArray());
            Assert.Equal(1, areas[0].Id);
            Assert.Equal("Zone 1", areas[0].Name);
            Assert.Equal(4, areas[0].Points.Count);
            // The exclude area is expected to carry Id -1, while the include area keeps its Id of
            // 1.
            Assert.Equal(-1, areas[1].Id);
            Assert.Equal(0.9f, areas[1].Points[2].Y);
            Assert.Equal(FilterAreaSubType.SingleCrossline, areas[2].SubType);
        }

        [Fact]
        public async Task LoadFilterAreaList_SkipsHiddenIncludeAreas_AndNumbersDoubleCrosslines()
        {
            // The single profile holds an include area whose three points are all at the origin
            // and a crossline made of two lines; the include area is expected to be left out.
            Radar.AnalyticsConfiguration = JObject.Parse(
                "{'profiles':[{'name':'Hidden','uid':3,'filters':null,'triggers':[{'type':'includeArea','data':[[0,0],[0,0],[0,0]]}," +
                "{'type':'multipleLineCrossline','data':[[[-0.5,0.1],[0.5,0.1]],[[-0.5,-0.1],[0.5,-0.1]]]}]}]}");

            var areas = await new RadarAnalyticsService().LoadFilterAreaListAsync(RadarDevice(), default);

            var crossline = Assert.Single(areas);
            Assert.Equal(FilterAreaSubType.DoubleCrossline, crossline.SubType);
            // Each point carries the index of its line: the two points of the first line get 0 and
            // the two of the second line get 1.
            Assert.Equal(new[] { 0, 0, 1, 1 }, crossline.Points.Select(p => p.Index));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task RadarImage_ReadsCalibrationStateAndMetricSize_AlsoFromOlderFirmware(bool legacyPaths)
        {
            Radar.LegacyPaths = legacyPaths;
            var service = new RadarImageService();

            // Both rows expect a calibrated radar and an image size of 120 metres.
            Assert.Equal(CalibrationState.Calibrated, await service.GetCalibrationStateAsync(RadarDevice()));
            Assert.Equal(120.0, await service.GetImageMetricSizeAsync(RadarDevice()));
        }

        [Fact]
        public async Task RadarImage_CalibratesWithUploadedImagePositionAndPoint()
        {
            var service = new RadarImageService();
            var image = Path.Combine(Path.GetTempPath(), "radar-map-test.png");
            File.WriteAllBytes(image, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 1, 2, 3 });

            await service.UploadRadarImageAsync(RadarDevice(), image);
            // After the upload alone the state is ImageUploaded, not yet Calibrated.
            Assert.Equal(CalibrationState.ImageUploaded, await service.GetCalibrationStateAsync(RadarDevice()));

            // Radar in the middle of the image, a point 50 m straight ahead a quarter of the image up.
            await service.SetManualRadarPositionAsync(RadarDevice(), new ImagePoint(0.5, 0.5));
            await service.SetManualCalibrationPointAsync(RadarDevice(), new ImagePoint(0.5, 0.25), new PolarCoordinate(0, 50));

            Assert.Equal(CalibrationState.Calibrated, await service.GetCalibrationStateAsync(RadarDevice()));
            // The calibration point lies 0.25 image heights from the radar and 50 m away, so the
            // whole image spans 50 / 0.25 = 200 m.
            Assert.Equal(200.0, await service.GetImageMetricSizeAsync(RadarDevice()));
        }

        [Fact]
        public void EmbeddedTracking_IsReadAndTurnedOff()
        {
            var controller = new EmbeddedTrackingController();

            Assert.True(controller.IsEmbeddedTrackingOn(RadarDevice()));
            controller.TurnOffEmbeddedTracking(RadarDevice());
            // The state is read back from the radar after turning it off, so this check shows the
            // change reached the device.
            Assert.False(controller.IsEmbeddedTrackingOn(RadarDevice()));
        }

        [Fact]
        public async Task LoadSchedules_ReadsTheRecurringScheduleNames()
        {
            var schedules = await new ScheduleService().LoadSchedulesAsync(RadarDevice());

            // Ids and names are joined as id:name and compared in the radar's order.
            Assert.Equal(new[] { "sched-1:Office hours", "sched-2:Weekends" }, schedules.Select(s => s.Id + ":" + s.Name));
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(5, false)]
        public async Task IsClockSync_ComparesTheDeviceClockWithinTolerance(int offsetMinutes, bool expected)
        {
            // The radar's clock is shifted by the offset; with a one-minute tolerance, 0 minutes
            // counts as synchronised and 5 minutes does not.
            Radar.ClockOffset = TimeSpan.FromMinutes(offsetMinutes);

            Assert.Equal(expected, await new ScheduleService().IsClockSyncAsync(RadarDevice(), TimeSpan.FromMinutes(1)));
        }

        /// <summary>
        /// Derives from NormalizedPoint so the test can build the image positions for the
        /// calibration calls; it adds nothing to its base.
        /// </summary>
        private sealed class ImagePoint : NormalizedPoint
        {
            public ImagePoint(double x, double y)
                : base(x, y)
            {
            }
        }
    }
}
