/*
 * Flattens an image point and a polar coordinate into the four fields the device reads. x_pos and
 * y_pos come from the point, and range and angle come from the coordinate.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Telvonex.RadarTracker.Tracking;
    using Newtonsoft.Json;

    public class SetManualCalibrationPointRequestParams
    {
        public SetManualCalibrationPointRequestParams(NormalizedPoint point, PolarCoordinate coordinate)
        {
            PositionX = point.X;
            PositionY = point.Y;
            // The coordinate's Distance goes out under the name "range". Values are copied as
            // given, with no scaling.
            Range = coordinate.Distance;
            Angle = coordinate.Angle;
        }

        [JsonProperty("x_pos")]
        public double PositionX { get; set; }

        [JsonProperty("y_pos")]
        public double PositionY { get; set; }

        [JsonProperty("range")]
        public double Range { get; set; }

        [JsonProperty("angle")]
        public double Angle { get; set; }
    }
}
