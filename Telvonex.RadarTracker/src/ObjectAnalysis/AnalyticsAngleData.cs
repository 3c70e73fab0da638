/*
 * Holds one object's pan and tilt angles with its identifier, all settable after construction.
 */
using System.Linq.Expressions;

namespace Telvonex.RadarTracker.ObjectAnalysis
{
    public class AnalyticsAngleData
    {
        /// <summary>
        /// Takes pan, tilt, then id, unlike ObjectTrackingData, whose constructor takes the id
        /// first.
        /// </summary>
        public AnalyticsAngleData(double panAngle, double tiltAngle, int objectId)
        {
            PanAngle = panAngle;
            ObjectId = objectId;
            TiltAngle = tiltAngle;
        }
        public int ObjectId
        {
            get;
            set;
        }

        public double PanAngle
        {
            get;
            set;
        }

        public double TiltAngle
        {
            get;
            set;
        }
    }
}
