using System.Collections.Generic;
using System.Drawing;

namespace Telvonex.RadarTrackingTrayApp.Calibration {
    /// <summary>
    /// A single step in the calibration process
    /// </summary>
    internal sealed class CalibrationStepInfo {
        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationStepInfo(string title) {
            Title = title;
            // The list starts empty and is never null; callers add the snapshots to it directly.
            Snapshots = new List<Image>();
        }

        /// <summary>
        /// The title for the step
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// A collection of snapshots where the radar target is visible
        /// </summary>
        public List<Image> Snapshots { get; private set; }
    }
}
