/*
 * Base for image points whose X and Y are fixed at construction. The request params copy them into
 * x_pos and y_pos.
 */
namespace Telvonex.RadarTracker.Radar.Image
{
    public abstract class NormalizedPoint
    {
        protected NormalizedPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
