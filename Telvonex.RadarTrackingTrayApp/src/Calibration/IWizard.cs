using System.Collections.Generic;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
	/// <summary>
	/// Common calibration wizard interface
	/// </summary>
	internal interface IWizard
	{
		/// <summary>
		/// Raised when the calibration procedure finishes.
		/// </summary>
		event System.EventHandler OnFinish;

		/// <summary>
		/// The calibrated tracker unit
		/// </summary>
		RadarTracker.Tracking.TrackerUnit TrackerUnit { get; set; }

		/// <summary>
		/// True if the calibration is finished. False if there are some missing steps.
		/// </summary>
		bool IsComplete { get; }

		/// <summary>
		/// Calibration steps
		/// </summary>
		IList<CalibrationStepInfo> CalibrationStepsInfo { get; }

		/// <summary>
		/// Starts the calibration procedure
		/// </summary>
		void Start();

		/// <summary>
		/// Stops the calibration procedure and saves the result to the calibrated unit
		/// </summary>
		void End();

		/// <summary>
		/// Restores the states of camera calibration settings to default
		/// </summary>
		void Restore();
	}
}
