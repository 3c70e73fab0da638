using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
    /// <summary>
    /// Common part of the calibration wizards: the step window beside the map, the collected step
    /// info for the report, and OnFinish when the wizard ends.
    /// </summary>
    internal abstract class WizardBase : IWizard, IDisposable
    {
        private bool isEnded;

        protected WizardBase(TrackerUnit trackerUnit, MapWindow mapWindow, int numSteps, VideoPanelPtz videoPanelPtz)
        {
            TrackerUnit = trackerUnit;
            MapWindow = mapWindow;
            VideoPanelPtz = videoPanelPtz;
            WizardWindow = new WizardWindow(numSteps);
            // Closing the step window by the user ends the wizard, incomplete unless finished. The
            // end, which disposes the window, runs after the close click has been handled.
            WizardWindow.FormClosing += (sender, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing) return;
                e.Cancel = true;
                WizardWindow.BeginInvoke((Action)End);
            };
        }

        public event EventHandler OnFinish;

        public TrackerUnit TrackerUnit { get; set; }

        public bool IsComplete { get; protected set; }

        public IList<CalibrationStepInfo> CalibrationStepsInfo { get; } = new List<CalibrationStepInfo>();

        protected MapWindow MapWindow { get; }

        protected VideoPanelPtz VideoPanelPtz { get; }

        protected WizardWindow WizardWindow { get; }

        public virtual void Start()
        {
            MapWindow.Visible = true;
            WizardWindow.Location = new Point(MapWindow.Right + 8, MapWindow.Top);
            WizardWindow.Show(MapWindow);
        }

        /// <summary>
        /// Runs once: restores the wizard's changes, then raises OnFinish.
        /// </summary>
        public void End()
        {
            if (isEnded) return;
            isEnded = true;
            Restore();
            OnFinish?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Restore()
        {
            WizardWindow.Hide();
        }

        public void Dispose()
        {
            WizardWindow.Dispose();
        }

        protected void ClearCalibrationStepInfo()
        {
            CalibrationStepsInfo.Clear();
        }

        /// <summary>
        /// Adds snapshots of the video and the map for the current step. A new step gets its own
        /// entry; otherwise they join the last entry, so repeated test clicks form one section.
        /// </summary>
        protected void CreateCalibrationStepInfo(bool newStep)
        {
            if (newStep || CalibrationStepsInfo.Count == 0)
                CalibrationStepsInfo.Add(new CalibrationStepInfo(WizardWindow.StepTitle));

            var stepInfo = CalibrationStepsInfo.Last();
            if (VideoPanelPtz != null)
                stepInfo.Snapshots.Add(VideoPanelPtz.CreateSnapshot());
            stepInfo.Snapshots.Add(MapWindow.CreateSnapshot());
        }
    }
}
