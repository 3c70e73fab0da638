namespace Telvonex.RadarTrackingTrayApp.Calibration
{
	/// <summary>
	/// Camera calibration step list
	/// </summary>
    internal enum CameraCalibrationSteps
    {
		/// <summary>
		/// Values are explicit, so reordering members keeps each step's number; the steps run from
		/// 0 through 7.
		/// </summary>
		CameraPosition = 0,
		Point1Ptz = 1,
		Point1Location = 2,
		Point1Tilt = 3,
		Point2Location = 4,
		Point2Tilt = 5,
		InstallationHeight = 6,
		Validate = 7
	}
}
