/*
 * Copies a point's X and Y into x_pos and y_pos at construction. A null point throws when its X is
 * read.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    using Newtonsoft.Json;

    public class SetManualRadarPositionRequestParams
    {
        public SetManualRadarPositionRequestParams(NormalizedPoint point)
        {
            PositionX = point.X;
            PositionY = point.Y;
        }

        [JsonProperty("x_pos")]
        public double PositionX { get; set; }

        [JsonProperty("y_pos")]
        public double PositionY { get; set; }
    }
}
