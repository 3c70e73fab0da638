/*
 * Holds a tracked object's identifier, pan and tilt angles, distance in meters, and three flags.
 * Every property can be reassigned after construction.
 */
using System.Linq.Expressions;

namespace Telvonex.RadarTracker.ObjectAnalysis
{
    public class ObjectTrackingData
    {
        /// <summary>
        /// Only IsGhost comes from the caller, while IsChecked and SpawnObject always start false.
        /// </summary>
        public ObjectTrackingData(int objectId, double panAngle, double tiltAngle, double distanceMeters, bool isGhost)
        {
            ObjectId = objectId;
            PanAngle = panAngle;
            TiltAngle = tiltAngle;
            DistanceMeters = distanceMeters;
            IsChecked = false;
            IsGhost = isGhost;
            SpawnObject = false;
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

        public double DistanceMeters
        {
            get;
            set;
        }

        /// <summary>
        /// Starts false and is changed only through its setter.
        /// </summary>
        public bool IsChecked
        {
            get;
            set;
        }

        public bool IsGhost
        {
            get;
            set;
        }

        public int ObjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Starts false and is changed only through its setter.
        /// </summary>
        public bool SpawnObject
        {
            get;
            set;
        }
    }
}
