/*
 * Computes camera calibration values for a PTZ unit against a map and can steer the camera to a
 * map point. The instance methods combine the live pan and tilt from the PTZ control passed in at
 * construction with geometry from a tracker service that each helper creates for itself. They turn
 * this into calibration points, a corrected unit direction or a camera move. The static methods
 * are pure math on calibration points and produce height, pitch and roll, with no shared state.
 */
using System;

using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTrackingTrayApp.Calibration {
    /// <summary>
    /// Helps the wizard with calibration logic
    /// </summary>
    internal sealed class CalibrationHelper {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationHelper(Map map, IPtzControl ptzControl) {
            this.map = map;
            this.ptzControl = ptzControl;
        }

        /// <summary>
        /// Calculates and creates a calibration point based on the current PTZ position
        /// </summary>
        public CalibrationPoint CreateCalibrationPoint(TrackerUnit trackerUnit, MapPoint point) {
            double distance = trackerService.CalculateMapDistanceMeter(map, trackerUnit, point);
            return new CalibrationPoint(ptzControl.Pan, ptzControl.Tilt, distance);
        }

        /// <summary>
        /// Adds the gap between the pan the tracker service computes for the point and the camera's
        /// actual pan to the unit direction, then wraps once into [-180, 180]. For example,
        /// direction 170, computed pan 30 and current pan 10 give 190, returned as -170.
        /// </summary>
        public double CalculateDirection(TrackerUnit trackerUnit, MapPoint point) {
            double panForPoint = trackerService.CalculatePan(trackerUnit, point);
            double currentPan = ptzControl.Pan;
            double pan = panForPoint - currentPan;
            double direction = trackerUnit.Direction + pan;
            if (direction > 180) {
                return direction - 360;
            }
            if (direction < -180) {
                return direction + 360;
            }
            return direction;
        }

        /// <summary>
        /// Calculates the estimated height of the camera from a calibration point
        /// </summary>
        public static double CalculateCameraHeight(CalibrationPoint point) {
            // Taking the absolute tilt makes the sign of the tilt irrelevant; for example,
            // distance 10 and tilt -45 give a height of 10.
            return point.Distance * Math.Tan(DegreeToRadian(Math.Abs(point.Tilt)));
        }

        /// <summary>
        /// Calculates the estimated height of the camera from two calibration points
        /// </summary>
        public static double CalculateCameraHeight(CalibrationPoint point1, CalibrationPoint point2) {
            double estimatedHeight1 = CalculateCameraHeight(point1);
            double estimatedHeight2 = CalculateCameraHeight(point2);
            // Averages the two single-point estimates, so 9 and 11 give 10.
            return (estimatedHeight1 + estimatedHeight2) / 2;
        }

        /// <summary>
        /// Calculates pitch and roll for the camera
        /// </summary>
        public static (double pitch, double roll) CalculateCameraPitchAndRoll(double installationHeight, CalibrationPoint point1, CalibrationPoint point2, out PtzCalibrationInfo info) {
            // Each sigma is in radians: the angle from vertical implied by distance and height,
            // minus the measured tilt turned into an angle from vertical.
            double sigma1 = CalculateAngleError(point1, installationHeight);
            double sigma2 = CalculateAngleError(point2, installationHeight);

            double cos1 = Math.Cos(DegreeToRadian(point1.Pan));
            double cos2 = Math.Cos(DegreeToRadian(point2.Pan));

            double sin1 = Math.Sin(DegreeToRadian(point1.Pan));
            double sin2 = Math.Sin(DegreeToRadian(point2.Pan));

            // tan1 and tan2 hold cos/sin of each pan, so Atan gives a folded angle per pan line.
            // For example, pans 30 and 120 give 60° and -30°, a delta of 90, and delta is then
            // kept at 90 or below.
            double tan1 = cos1 / sin1;
            double tan2 = cos2 / sin2;

            double alphaPrim1 = Math.Atan(tan1);

            double delta = Math.Abs(Math.Atan(tan2) - alphaPrim1);
            delta = RadianToDegree(delta);
            if (delta > 90) {
                delta = 180 - delta;
            }

            // Solves sigma = cos·alpha3n + sin·alpha1n for both points with Cramer's rule; pans
            // that are equal or 180 apart make the denominator zero. alpha3n is returned as pitch
            // and alpha1n as roll.
            double alpha3n = ((sin1 * sigma2) - (sin2 * sigma1)) / ((sin1 * cos2) - (sin2 * cos1));
            double alpha1n = (sigma1 - (cos1 * alpha3n)) / sin1;

            // The info records each point's pan, angle error in degrees and distance, plus the
            // intersection angle.
            info = new PtzCalibrationInfo();
            info.CalibrationPoints.Add(new PtzCalibrationPoint(point1.Pan, RadianToDegree(sigma1), point1.Distance));
            info.CalibrationPoints.Add(new PtzCalibrationPoint(point2.Pan, RadianToDegree(sigma2), point2.Distance));
            info.IntersectionAngle = delta;

            return (RadianToDegree(alpha3n), RadianToDegree(alpha1n));
        }

        /// <summary>
        /// Goes to a target
        /// </summary>
        /// <param name="trackerUnit">The currently selected tracker unit</param>
        /// <param name="mapPoint">The target point</param>
        /// <param name="centerOnFeet">Should the video be centered on the feet of the target?</param>
        public void GoToTarget(TrackerUnit trackerUnit, MapPoint mapPoint, bool centerOnFeet, bool useZoom = true) {
            // Starts from the user-wide tracking parameters and uses the unit's own parameters
            // instead when it has them.
            var parameters = new TrackingParameters(RadarTracker.Configuration.UserSettings.Parameters.TrackingParameters);
            if (trackerUnit?.TrackingSettings?.TrackingParameters != null) {
                parameters = new TrackingParameters(trackerUnit.TrackingSettings?.TrackingParameters);
            }
            if (centerOnFeet) {
                // The total vertical space is split evenly between object height and foot space,
                // and head space is set to zero; for example, 1.8 + 0.2 + 0 gives 1.0 and 1.0.
                double totalSpace = parameters.ObjectHeightMeters + parameters.HeadSpaceMeters + parameters.FootSpaceMeters;
                parameters.ObjectHeightMeters = totalSpace / 2;
                parameters.FootSpaceMeters = totalSpace / 2;
                parameters.HeadSpaceMeters = 0;
            }
            var trackingDataArray = new System.Collections.Generic.List<ObjectTrackingData>() {
                trackerService.CalculateObjectTrackingData(map, trackerUnit, mapPoint, parameters)
            };
            // A single-target list is enough for the tracker service to derive pan, tilt and field
            // of view.
            trackerService.CalculatePtzState(trackingDataArray, parameters.VideoAspectRatio, out double pan, out double tilt, out double fov);
            
            // Without zoom or PtzInfo, the camera is moved with a field of view of 0.
            if (useZoom && trackerUnit?.PtzInfo != null) {
                Telvonex.LoggerRegistryConfig.Log.Info("Go to target - pan: {0}, tilt: {1}, FOV: {2}", pan, tilt, fov);
                ptzControl.SetPtzPosition(pan, tilt, fov, trackerUnit.PtzInfo);
            } else {
                ptzControl.SetPtzPosition(pan, tilt, 0);
            }
        }

        /// <summary>
        /// Calculates the angle error for a specific point
        /// </summary>
        private static double CalculateAngleError(CalibrationPoint point, double height) {
            // Adding pi/2 turns the tilt into an angle from vertical. With height 10 and distance
            // 10 the expected angle is 45°, and a tilt of -45° also gives 45°, so the error is 0.
            double estimatedTilt = DegreeToRadian(point.Tilt) + (Math.PI / 2);
            double estimatedDistance = Math.Atan2(point.Distance, height);
            return estimatedDistance - estimatedTilt;
        }

        private static double DegreeToRadian(double angle) {
            return (Math.PI * angle) / 180.0;
        }

        private static double RadianToDegree(double angle) {
            return angle * (180.0 / Math.PI);
        }

        private readonly Map map;
        private readonly IPtzControl ptzControl;
        private readonly ITrackerService trackerService = new TrackerService();

    }
}
