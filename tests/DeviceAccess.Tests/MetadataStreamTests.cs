using System;
using System.Threading;
using JaldeZa;
using MediaParserStandIn;
using Telvonex.RadarTracker.MetadataFormat;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Tracking;
using Xunit;

namespace DeviceAccess.Tests
{
    /// <summary>
    /// A metadata document from each device stream reaches an OnMetaDataSample handler through 002's
    /// event provider and parses with MetadataFormat.MetadataService.
    /// </summary>
    public class MetadataStreamTests : StandInDevices
    {
        private readonly TrackerUnitService trackerUnitService = new TrackerUnitService();

        [Fact]
        public void RadarAnalyticsStream_GivesTheRadarObjects()
        {
            var radarUnit = new TrackerUnit(RadarDevice(), "1", "Radar 1", TrackerUnitType.Radar);

            var metadata = FirstDocument(trackerUnitService.GetAnalyticsUrl(radarUnit, false));

            Assert.Equal(MetadataMessageType.AnalyticsMessage, metadata.MessageType);
            Assert.Equal(2, metadata.Frame.Analytics.Count);
            Assert.All(metadata.Frame.Analytics, o => Assert.InRange(o.RadarObjectInfo.PolarCoordinate.Range, 1, 55));
        }

        [Fact]
        public void PtzStatusStream_FollowsTheCommandedPosition()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var cameraUnit = CameraUnit();
            var ptz = new PtzControl(cameraUnit);
            ptz.SetPtzPosition(30, -20, 9999);
            for (var i = 0; i < 100 && ptz.Pan != 30; i++)
            {
                Thread.Sleep(50);
            }

            var metadata = FirstDocument(trackerUnitService.GetPtzStatusUrl(cameraUnit));

            Assert.Equal(MetadataMessageType.PtzMessage, metadata.MessageType);
            Assert.Equal(30, metadata.PtzMessage.PanTiltPosition.X);
            Assert.Equal(-20, metadata.PtzMessage.PanTiltPosition.Y);
            Assert.Equal(1, metadata.PtzMessage.ZoomPosition.X);
        }

        private static MetadataEventFormat FirstDocument(Uri streamUrl)
        {
            RalbeRen parser = new RalbeRenStandIn();
            string document = null;
            var received = new ManualResetEventSlim();
            IRalbeRenEvents_OnMetaDataSampleEventHandler handler = (cookie, type, flags, start, stop, metaData) =>
            {
                if (Interlocked.CompareExchange(ref document, metaData, null) == null)
                {
                    received.Set();
                }
            };

            parser.OnMetaDataSample += handler;
            parser.SetAdditionalMediaSource(streamUrl.AbsoluteUri, null, null, 0, 0);
            parser.Connect(out _, out _, out _);
            parser.Start();
            try
            {
                Assert.True(received.Wait(10000), "no metadata from " + streamUrl);
            }
            finally
            {
                parser.Stop();
                parser.Disconnect();
                parser.OnMetaDataSample -= handler;
            }

            Assert.True(new MetadataService().TryGetMetadataEventFormat(document, out var metadata));
            return metadata;
        }
    }
}
