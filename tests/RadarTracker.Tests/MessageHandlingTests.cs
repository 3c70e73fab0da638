/*
 * Unit tests for message handling: parsing metadata stream documents, folding PTZ messages into a
 * running state, and the expiry of server values. All inputs are built inline, so no device is
 * needed.
 */
using System;
using Telvonex.RadarTracker.MetadataFormat;
using Telvonex.RadarTracker.MetadataFormat.Ptz;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Service;
using Xunit;

namespace Telvonex.RadarTracker.Tests
{
    public class MessageHandlingTests
    {
        [Theory]
        [InlineData("<tt:MetadataStream xmlns:tt=\"http://www.onvif.org/ver10/schema\"><tt:VideoAnalytics>")]
        [InlineData("<tt:MetadataStream xmlns:tt=\"http://www.onvif.org/ver10/schema\"><tt:VideoAnalytics><tt:Frame UtcTime=\"2024-05-01T12:00:00Z\">" +
            "<tt:Object ObjectId=\"1\"><tt:Appearance><tt:Shape><tt:BoundingBox left=\"0\" top=\"0\" right=\"0.1\" bottom=\"-0.1\"/>" +
            "<tt:CenterOfGravity x=\"0.05\" y=\"-0.05\"/><tt:Polygon><tt:Point x=\"0\" y=\"0\"/></tt:Polygon></tt:Shape></tt:Appearance>" +
            "</tt:Object></tt:Frame></tt:VideoAnalytics></tt:MetadataStream>")]
        public void TryGetMetadataEventFormat_IsFalseForATruncatedMessageOrAnObjectWithoutRadarData(string message)
        {
            // Both rows must fail. The first is cut off after VideoAnalytics, and the second is
            // complete but its object has only a shape and no radar data.
            Assert.False(new MetadataService().TryGetMetadataEventFormat(message, out var metadata));
            // On failure the out value is expected to be null.
            Assert.Null(metadata);
        }

        [Fact]
        public void PtzState_KeepsWhatAMessageLeavesOut()
        {
            var service = new PtzStateService();
            // null means there is no previous state, and this first message sets pan, tilt and
            // zoom.
            var state = service.UpdatePtzState(null, new PtzMessage
            {
                PanTiltPosition = new Vector2D { X = 10, Y = -20 },
                ZoomPosition = new Vector1D { X = 0.5 }
            });

            // Each later message carries only one part, and the omitted parts keep their values:
            // zoom becomes 0.25 while pan and tilt stay, then pan and tilt change while zoom stays
            // 0.25.
            state = service.UpdatePtzState(state, new PtzMessage { ZoomPosition = new Vector1D { X = 0.25 } });
            state = service.UpdatePtzState(state, new PtzMessage { PanTiltPosition = new Vector2D { X = 30, Y = -5 } });

            Assert.Equal((30.0, -5.0, 0.25), (state.Pan, state.Tilt, state.Zoom));
        }

        [Fact]
        public void ServerValueWithoutLifeSpanNeverExpires()
        {
            var value = new ServerValue();

            Assert.False(value.HasExpired);
            // A value without a life span reports TimeSpan.MaxValue as its remaining time.
            Assert.Equal(TimeSpan.MaxValue, value.TimeToExpire);
        }
    }
}
