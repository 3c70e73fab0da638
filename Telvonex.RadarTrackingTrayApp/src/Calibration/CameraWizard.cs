/*
 * Runs a step-by-step camera calibration that pairs a map window with a pan-tilt-zoom video panel
 * and writes the results into the tracker unit. The constructor builds the map markers, hooks
 * video overlay painting and PTZ error reporting, starts fetching PTZ parameters, and schedules a
 * delayed return of the camera to its home position. Every step change goes through StartNewStep,
 * which first undoes the previous step's modes with CleanupStep and then calls one Prepare method
 * to set map modes, markers, camera moves and wizard text. The action button handler commits each
 * step's data (camera location, direction, calibration points, height, pitch and roll) and then
 * advances the step index by one. The landmark marker and the two stored calibration points carry
 * state from one step to the next, and Restore unsubscribes everything the constructor and Start
 * subscribed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telvonex.ApplicationTracking;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Ptz;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Controls.Maps;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;
using Telvonex.LoggerRegistryConfig;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
    /// <summary>
    /// Drives one wizard session; the current step is always read back from WizardWindow.StepIndex
    /// and cast to CameraCalibrationSteps, so the enum order is also the step order.
    /// </summary>
    internal sealed class CameraWizard : WizardBase
    {
        private readonly CalibrationHelper calibrationHelper;
        /// <summary>
        /// Square map marker for the camera position; it can be dragged only while the camera
        /// position step is active.
        /// </summary>
        private readonly SimpleMapPrimitive cameraPrimitive;
        /// <summary>
        /// Circle map marker for the current landmark; its Location is shared by the location, tilt
        /// and validate steps and is the point the camera is sent to.
        /// </summary>
        private readonly SimpleMapPrimitive targetPrimitive;
        /// <summary>
        /// Shaded sector around the first landmark's bearing that marks where the second landmark
        /// may not be placed.
        /// </summary>
        private readonly SectorPrimitive forbiddenSectorPrimitive;
        private readonly HeightInputUserControl heightInputUserControl;
        /// <summary>
        /// The two silhouettes are drawn one pixel apart so that the figure shows an outline on
        /// both light and dark video.
        /// </summary>
        private readonly Image blackSilhouette;
        private readonly Image whiteSilhouette;
        private readonly Font messageFont = new Font("Segoe UI", 12, FontStyle.Bold, GraphicsUnit.Point, 0);

        /// <summary>
        /// Captured when Next is clicked on the first tilt step; later used for the forbidden
        /// sector direction and for the height, pitch and roll calculations.
        /// </summary>
        private CalibrationPoint firstCalibrationPoint;
        /// <summary>
        /// Captured when Next is clicked on the second tilt step; only the installation height step
        /// reads it.
        /// </summary>
        private CalibrationPoint secondCalibrationPoint;

        public CameraWizard(TrackerUnit trackerUnit, MapWindow mapWindow, VideoPanelPtz videoPanelPtz)
            : base(trackerUnit, mapWindow, Enum.GetNames(typeof (CameraCalibrationSteps)).Length, videoPanelPtz)
        {
            calibrationHelper = new CalibrationHelper(mapWindow.ControlGroup.Map, videoPanelPtz.PtzControl);
            // Subscribed here rather than in Start, and removed again in Restore.
            videoPanelPtz.OnPaintOverlays += VideoPanelPtz_OnPaintOverlays;

            // Widened by 40 pixels to fit the height input that is added during the installation
            // height step.
            WizardWindow.Width += 40;

            cameraPrimitive = new SimpleMapPrimitive(Shape.Square, 16, Color.White, TelvonexColors.Blue4, "");
            targetPrimitive = new SimpleMapPrimitive(Shape.Circle, 16, Color.White, TelvonexColors.Yellow4, "");
            forbiddenSectorPrimitive = new SectorPrimitive
            {
                SectorAngle = 25,
                SectorRangeMeters = 100,
                IsDouble = true,
                IsForbiddenStyle = true,
                Visible = false
            };
            // Registered hidden; only the second landmark step makes it visible, and CleanupStep
            // hides it again.
            mapWindow.SetMapPrimitive("sector", forbiddenSectorPrimitive);

            heightInputUserControl = new HeightInputUserControl();
            heightInputUserControl.OnNewHeight += HeightInputUserControl_OnNewHeight;

            blackSilhouette = Resources.HumanSilhouette;
            whiteSilhouette = ImageManipulator.Colorize(Resources.HumanSilhouette, Color.White);

            videoPanelPtz.PtzControl.OnCommandError += PtzControl_OnCommandError;
            // Runs without being awaited; the tracker extension reports it under the given name.
            GetPtzParamsAsync().Track(TrackerFactory.Instance, "Get PTZ Parameters");
            // Sends the camera home after a delay, so the first step starts from a known camera
            // pose.
            ResetPtzControl();
        }

        public override void Start()
        {
            // Sizes the map before the base class starts, so the first step opens at the large map
            // size.
            UpdateMapSize();
            base.Start();
            MapWindow.OnMapClick += MapWindow_OnMapClick;
            WizardWindow.OnActionButtonClicked += WizardWindow_OnActionButtonClicked;
            WizardWindow.OnStepChanged += WizardWindow_OnStepChanged;
            WizardWindow.OnLinkClicked += WizardWindow_OnLinkClicked;

            // Starts the camera marker at the unit's stored location, so Next shows at once when a
            // location is already known.
            cameraPrimitive.Location = TrackerUnit.Location;

            StartNewStep(CameraCalibrationSteps.CameraPosition);
        }

        public override void Restore()
        {
            // Undoes the handlers and modes of both the constructor and Start; the wizard cannot
            // be restarted without subscribing them again.
            base.Restore();
            MapWindow.IsSetPointMode = false;
            MapWindow.ClearMapPrimitives();
            VideoPanelPtz.EnablePtzControl = false;
            VideoPanelPtz.MouseUp -= VideoPanelPtz_OnMouseUp;
            VideoPanelPtz.OnPaintOverlays -= VideoPanelPtz_OnPaintOverlays;
            MapWindow.OnMapClick -= MapWindow_OnMapClick;
            WizardWindow.OnActionButtonClicked -= WizardWindow_OnActionButtonClicked;
            WizardWindow.OnStepChanged -= WizardWindow_OnStepChanged;
            WizardWindow.OnLinkClicked -= WizardWindow_OnLinkClicked;
            VideoPanelPtz.PtzControl.OnCommandError -= PtzControl_OnCommandError;
        }

        private void StartNewStep(CameraCalibrationSteps step)
        {
            // Each step starts from a neutral state: markers not movable, sector hidden, no PTZ
            // clicks, no set-point mode and no height input.
            CleanupStep();

            // Steps that work mostly in the video call UpdateMapSize(true) to shrink the map to
            // 600 pixels wide; map steps restore 800.
            switch (step)
            {
                case CameraCalibrationSteps.CameraPosition:
                    UpdateMapSize();
                    StepCameraPositionPrepare();
                    break;
                case CameraCalibrationSteps.Point1Ptz:
                    UpdateMapSize(true);
                    StepPointPtzPrepare(step);
                    break;
                case CameraCalibrationSteps.Point1Location:
                    UpdateMapSize();
                    StepPointLocationPrepare(step);
                    break;
                case CameraCalibrationSteps.Point1Tilt:
                    UpdateMapSize(true);
                    StepPointTiltPrepare(step);
                    break;
                case CameraCalibrationSteps.Point2Location:
                    UpdateMapSize();
                    StepSecondPointLocationPrepare(true);
                    break;
                case CameraCalibrationSteps.Point2Tilt:
                    UpdateMapSize(true);
                    StepSecondPointTiltPrepare();
                    break;
                case CameraCalibrationSteps.InstallationHeight:
                    UpdateMapSize();
                    StepInstallationHeightPrepare();
                    break;
                case CameraCalibrationSteps.Validate:
                    // Reaching Validate marks both the wizard and the unit as configured before
                    // the test step is set up.
                    IsComplete = true;
                    TrackerUnit.IsConfigured = true;
                    UpdateMapSize();
                    StepValidatePrepare();
                    break;
                // An index with no named step, such as the one after the final step, records
                // whether the height was known and ends the wizard.
                default:
                    TrackerFactory.Instance.TrackEvent("Finished Camera Calibration", "IsHeightKnown",
                        TrackerUnit.IsHeightKnown.ToString());
                    End();
                    UpdateMapSize(true);
                    break;
            }
        }

        private void StepCameraPositionPrepare()
        {
            // Hides the landmark marker while the camera position is being chosen.
            targetPrimitive.Location = null;
            MapWindow.SetMapPrimitive("target", targetPrimitive);

            cameraPrimitive.Movable = true;
            MapWindow.SetMapPrimitive("camera", cameraPrimitive);

            // Set-point mode lets a map click place the marker; MapWindow_OnMapClick then calls
            // this method again to refresh the button.
            MapWindow.IsSetPointMode = true;

            WizardWindow.SetStep((int) CameraCalibrationSteps.CameraPosition,
                "Camera location",
                "Click at the location in the map where the camera is installed." +
                "\n\nClick \"Next\" when done.",
                "Next");

            // Next stays hidden until the camera has a location.
            WizardWindow.SetActionButtonVisible(cameraPrimitive.Location != null);
        }

        private void StepPointPtzPrepare(CameraCalibrationSteps step)
        {
            // Clears any earlier landmark so that a new one has to be marked after the camera is
            // pointed.
            targetPrimitive.Location = null;
            MapWindow.SetMapPrimitive("target", targetPrimitive);

            // Lets clicks in the video steer the camera toward the landmark.
            VideoPanelPtz.EnablePtzControl = true;

            WizardWindow.SetStep((int) step,
                "Point camera",
                "Point the camera to an easily recognizable landmark by clicking in the camera view." +
                "\n\nClick \"Next\" when the camera view is centered on the landmark.",
                "Next");

            try
            {
                // A zoom failure goes to HandleError and replaces the step text with the error
                // message.
                VideoPanelPtz.PtzControl.SetZoom(0);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        private void StepPointLocationPrepare(CameraCalibrationSteps step)
        {
            // The landmark marker can be dragged on the map during this step only.
            targetPrimitive.Movable = true;
            MapWindow.SetMapPrimitive("target", targetPrimitive);

            MapWindow.IsSetPointMode = true;

            string message = "Click in the map to mark the location of the landmark or " +
                             "go [Back] to choose another landmark.\n\n" +
                             "Click \"Next\" when done.";

            WizardWindow.SetStep((int) step, "Select target", message, "Next");

            // Next appears only once the landmark has been placed.
            WizardWindow.SetActionButtonVisible(targetPrimitive.Location != null);
        }

        private void StepPointTiltPrepare(CameraCalibrationSteps step)
        {
            // Without a landmark there is nothing to tilt toward, so the wizard falls back one
            // step to the location step.
            if (targetPrimitive.Location == null)
            {
                StartNewStep(step - 1);
                return;
            }

            // CleanupStep removes this handler at every step change, so at most one copy is
            // attached.
            VideoPanelPtz.MouseUp += VideoPanelPtz_OnMouseUp;

            WizardWindow.SetStep((int) step,
                "Tilt calibration",
                "[Tilt up] or [Tilt down] to adjust the view." +
                "\n\nClick \"Next\" when done.",
                "Next");

            try
            {
                // Turns the camera toward the marked landmark so that the user only has to
                // fine-tune the tilt.
                calibrationHelper.GoToTarget(TrackerUnit, targetPrimitive.Location, true, true);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        /// <summary>
        /// The argument is true when the step is entered, which clears the old landmark, and false
        /// when a map click calls this again, which keeps the new point.
        /// </summary>
        private void StepSecondPointLocationPrepare(bool resetTarget)
        {
            MapWindow.IsSetPointMode = true;

            if (resetTarget)
            {
                targetPrimitive.Location = null;
                MapWindow.SetMapPrimitive("target", targetPrimitive);
            }

            // Centres the forbidden sector on the camera and points it along the unit direction
            // plus the pan of the first calibration point, which is the first landmark's bearing.
            forbiddenSectorPrimitive.Origin = cameraPrimitive.Location;
            forbiddenSectorPrimitive.Direction = TrackerUnit.Direction + firstCalibrationPoint.Pan;
            forbiddenSectorPrimitive.Visible = true;

            WizardWindow.SetStep((int) CameraCalibrationSteps.Point2Location, "Second calibration point",
                "Click in the map to mark the location of another landmark in the designated area." +
                "\n\nClick \"Next\" when done.",
                targetPrimitive.Location != null ? "Next" : string.Empty);

            try
            {
                VideoPanelPtz.PtzControl.SetZoom(0);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        private void StepSecondPointTiltPrepare()
        {
            MapWindow.IsSetPointMode = true;

            // Tilt clicks are accepted only when a second landmark exists.
            if (targetPrimitive.Location != null)
            {
                VideoPanelPtz.MouseUp += VideoPanelPtz_OnMouseUp;
            }

            WizardWindow.SetStep((int) CameraCalibrationSteps.Point2Tilt, "Tilt calibration",
                "[Tilt up] or [Tilt down] to adjust the view." +
                "\n\nClick \"Next\" when done.",
                "Next");

            try
            {
                // Aims the camera at the second landmark, using the same call as the first tilt
                // step.
                calibrationHelper.GoToTarget(TrackerUnit, targetPrimitive.Location, true, true);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        private void StepInstallationHeightPrepare()
        {
            // The button reads Skip until the height input raises OnNewHeight, which changes it to
            // Next.
            WizardWindow.SetStep((int) CameraCalibrationSteps.InstallationHeight,
                "Camera installation height",
                "To improve the precision, adjust the estimated camera height.",
                "Skip");

            // The input starts with the current height, whether that height was entered or
            // estimated.
            heightInputUserControl.HeightInMeters = TrackerUnit.HeightOverGround;
            // Placed 68 pixels above the bottom edge of the wizard window at the left margin.
            heightInputUserControl.Location = new Point(12, WizardWindow.Height - 68);
            heightInputUserControl.Size = new Size(113, 28);

            WizardWindow.Panel.Controls.Add(heightInputUserControl);
            // Index 0 brings the control to the front of the panel's z-order.
            WizardWindow.Panel.Controls.SetChildIndex(heightInputUserControl, 0);
        }

        private void StepValidatePrepare()
        {
            MapWindow.IsSetPointMode = true;

            WizardWindow.SetStep((int) CameraCalibrationSteps.Validate, "Validate",
                "Click in the map to test the camera calibration. Click [Back] to calibrate again " +
                "using another landmark. Click Finish when done.", "Finish");

            // Clears the per-step info that the earlier steps created with
            // CreateCalibrationStepInfo.
            ClearCalibrationStepInfo();

            // The camera is moved only if a landmark is still marked; otherwise the step waits for
            // a map click.
            if (targetPrimitive.Location == null)
            {
                return;
            }

            try
            {
                // Sends the camera to the last landmark as a first test of the new calibration.
                calibrationHelper.GoToTarget(TrackerUnit, targetPrimitive.Location, false, true);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

        private void HandleError(Exception ex)
        {
            Log.Error("An error occurred during configuration", ex);
            // Keeps the step index and removes all step interaction; the empty action text leaves
            // the user only the window controls.
            CleanupStep();
            WizardWindow.SetStep(WizardWindow.StepIndex,
                "Oops, an error occurred...",
                "An error occurred during configuration. Close this window and try again.",
                string.Empty);
        }

        private void PtzControl_OnCommandError(object sender, EventArgs e)
        {
            // The sender must be an IPtzControl; the error text is read from its LastCommandError.
            IPtzControl ptzControl = (IPtzControl) sender;
            string errorMessage = ptzControl.LastCommandError;
            Device device = TrackerUnit.Device;
            string deviceInfo =
                $"Camera: {device.Model} ({device.FirmwareVersion})";

            // A camera without zoom support is only logged, and the current step goes on as
            // normal.
            if (ptzControl.LastCommandError.ToUpperInvariant().Contains("ZOOM: UNSUPPORTED"))
            {
                Log.Info("Zoom not supported");
                return;
            }

            // Control held by someone else: the step switches to Try Again, and the action handler
            // rebuilds the step when that text is shown.
            if (ptzControl.LastCommandError.Contains("CONTROL IS NOT POSSESSED"))
            {
                Log.Error(errorMessage);
                string message =
                    "Another user is currently in control of the camera. " +
                    "Wait a while and try again.\n\n" +
                    "Make sure to disable Guard Tour and other automatic PTZ control features.";

                WizardWindow.SetStep(WizardWindow.StepIndex,
                    "Error: PTZ control is not available at the moment",
                    message, "Try Again");
                return;
            }

            // An HTTPS-related error is shown as it is; any other error is reported with the
            // camera model and firmware and gets a restart hint added.
            if (ptzControl.LastCommandError.Contains("HTTPS"))
            {
                TrackerFactory.Instance.TrackEvent("HTTPS Viewer Account Problem Shown");
            }
            else
            {
                TrackerFactory.Instance.TrackError("Wizard PTZ Error", null,
                    $"{errorMessage} {deviceInfo}");
                errorMessage += "\n\nRestart the camera and try again.";
            }

            // Stops all step interaction before the error text replaces the step.
            CleanupStep();
            WizardWindow.SetStep(WizardWindow.StepIndex, "Something is wrong with the PTZ control.",
                errorMessage, string.Empty);
        }

        /// <summary>
        /// Undoes every mode any Prepare method can switch on; removing the MouseUp handler is
        /// harmless when it was never added.
        /// </summary>
        private void CleanupStep()
        {
            cameraPrimitive.Movable = false;
            targetPrimitive.Movable = false;
            forbiddenSectorPrimitive.Visible = false;
            VideoPanelPtz.EnablePtzControl = false;
            VideoPanelPtz.MouseUp -= VideoPanelPtz_OnMouseUp;
            MapWindow.IsSetPointMode = false;

            // The height input is present only during the installation height step.
            if (WizardWindow.Panel.Controls.Contains(heightInputUserControl))
            {
                WizardWindow.Panel.Controls.Remove(heightInputUserControl);
            }
        }

        private void ResetPtzControl()
        {
            // Artificial delay so we don't collide with PTZ parameters request
            Task.Delay(1000).ContinueWith(a =>
            {
                // Runs on the UI thread one second later and sends the camera home only if the
                // wizard is still on the first step, so later steps are not disturbed.
                if (WizardWindow.StepIndex != (int) CameraCalibrationSteps.CameraPosition)
                {
                    return;
                }

                try
                {
                    VideoPanelPtz.PtzControl.GoHome();
                }
                catch (ConnectionException ex)
                {
                    // Only connection failures are caught here; the failure is logged and the
                    // wizard carries on.
                    Log.Error("Failed to send camera to home position", ex);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task GetPtzParamsAsync()
        {
            // The parameters are fetched only once, and only when the unit has none yet.
            if (TrackerUnit.PtzInfo == null)
            {
                try
                {
                    ITrackerUnitService trackerUnitService = new TrackerUnitService();
                    // ConfigureAwait(true) resumes on the UI context, so HandleError can update
                    // the window after a failure.
                    TrackerUnit.PtzInfo = await trackerUnitService
                        .GetPtzInfoAsync(TrackerUnit, CancellationToken.None).ConfigureAwait(true);
                }
                catch (ConnectionException ex)
                {
                    HandleError(ex);
                }
            }
        }

        private void DrawTextInVideo(string message, Graphics graphics, Point location)
        {
            // The shadow is drawn first, one pixel down and to the right, so the yellow text sits
            // on top of it.
            Point shadowLocation = new Point(location.X + 1, location.Y + 1);
            using (Brush shadowBrush = new SolidBrush(TelvonexColors.Grey9))
            using (Brush textBrush = new SolidBrush(TelvonexColors.Yellow4))
            {
                graphics.DrawString(message, messageFont, shadowBrush, shadowLocation);
                graphics.DrawString(message, messageFont, textBrush, location);
            }
        }

        private void UpdateMapSize(bool small = false)
        {
            // Once the user has resized the map, the wizard no longer changes its size.
            if (MapWindow.IsSizeChanged)
            {
                return;
            }

            // Both sizes share a height of 450, so comparing widths is enough to detect a change.
            var newSize = new Size(800, 450);

            if (small)
            {
                newSize = new Size(600, 450);
            }

            if (newSize.Width != MapWindow.Size.Width)
            {
                MapWindow.Size = newSize;
            }
        }

        private void MapWindow_OnMapClick(MapPoint mapPoint, MouseButtons button)
        {
            // Map clicks have an effect only in the position, landmark and validate steps; the
            // video-centred steps ignore them.
            switch ((CameraCalibrationSteps) WizardWindow.StepIndex)
            {
                case CameraCalibrationSteps.CameraPosition:
                    // Places the camera, then refreshes the step so that Next appears.
                    cameraPrimitive.Location = mapPoint;
                    StepCameraPositionPrepare();
                    break;
                case CameraCalibrationSteps.Point1Location:
                    targetPrimitive.Location = mapPoint;
                    StepPointLocationPrepare(CameraCalibrationSteps.Point1Location);
                    break;
                case CameraCalibrationSteps.Point2Location:
                    // Clicks inside the forbidden sector are ignored, so the two landmarks are
                    // kept apart in bearing.
                    if (!forbiddenSectorPrimitive.IsForbiddenPosition)
                    {
                        targetPrimitive.Location = mapPoint;
                        StepSecondPointLocationPrepare(false);

                        try
                        {
                            // Turns the camera toward the new point right away so the user can
                            // check the landmark in the video.
                            calibrationHelper.GoToTarget(TrackerUnit, mapPoint, true, false);
                        }
                        catch (Exception ex)
                        {
                            HandleError(ex);
                        }
                    }

                    break;
                case CameraCalibrationSteps.Validate:
                    // Set-point mode also locks the map between clicks; for example, a second
                    // click within 1.5 seconds is ignored because the mode is off during that
                    // time.
                    if (MapWindow.IsSetPointMode)
                    {
                        targetPrimitive.Location = mapPoint;
                        MapWindow.SetMapPrimitive("target", targetPrimitive);

                        try
                        {
                            calibrationHelper.GoToTarget(TrackerUnit, mapPoint, false, true);
                        }
                        catch (Exception ex)
                        {
                            HandleError(ex);
                        }

                        // Hides Finish while the camera moves, so the wizard cannot end in the
                        // middle of a test.
                        WizardWindow.SetActionButtonVisible(false);
                        MapWindow.IsSetPointMode = false;

                        // After 1.5 seconds on the UI thread, records the step info and turns
                        // Finish and map clicks back on.
                        Task.Delay(1500).ContinueWith(a =>
                        {
                            CreateCalibrationStepInfo(false);
                            WizardWindow.SetActionButtonVisible(true);
                            MapWindow.IsSetPointMode = true;
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }

                    break;
                case CameraCalibrationSteps.Point1Ptz:
                case CameraCalibrationSteps.Point1Tilt:
                case CameraCalibrationSteps.Point2Tilt:
                case CameraCalibrationSteps.InstallationHeight:
                    break;
                default:
                    // Any step index outside the known steps is treated as an error.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void WizardWindow_OnActionButtonClicked(object sender, EventArgs e)
        {
            CameraCalibrationSteps step = (CameraCalibrationSteps) WizardWindow.StepIndex;

            // Try Again is detected by its button text; it rebuilds the current step without
            // committing anything or moving on.
            if (WizardWindow.ActionButtonText == "Try Again")
            {
                StartNewStep((CameraCalibrationSteps) WizardWindow.StepIndex);
                return;
            }

            try
            {
                switch (step)
                {
                    case CameraCalibrationSteps.Point1Location:
                        // Commits the camera location and derives the unit direction from the
                        // camera-to-landmark bearing; later GoToTarget calls rely on both values.
                        TrackerUnit.Location = cameraPrimitive.Location;
                        TrackerUnit.Direction =
                            calibrationHelper.CalculateDirection(TrackerUnit, targetPrimitive.Location);
                        TrackerUnit.IsConfigured = true;
                        break;
                    case CameraCalibrationSteps.Point1Tilt:
                        // Records the first landmark together with the current PTZ pose that the
                        // user has just fine-tuned.
                        firstCalibrationPoint =
                            calibrationHelper.CreateCalibrationPoint(TrackerUnit, targetPrimitive.Location);

                        // The height is estimated from one point only when the user has not given
                        // a height.
                        if (!TrackerUnit.IsHeightKnown)
                        {
                            TrackerUnit.HeightOverGround =
                                CalibrationHelper.CalculateCameraHeight(firstCalibrationPoint);
                        }

                        // Pitch, roll and PTZ calibration are cleared so that the second point is
                        // aimed without any earlier orientation correction.
                        TrackerUnit.Pitch = 0;
                        TrackerUnit.Roll = 0;
                        TrackerUnit.PtzCalibrationInfo = null;
                        break;
                    case CameraCalibrationSteps.Point2Tilt:
                        secondCalibrationPoint =
                            calibrationHelper.CreateCalibrationPoint(TrackerUnit, targetPrimitive.Location);

                        // With a second point, the estimated height is calculated again from both
                        // points.
                        if (!TrackerUnit.IsHeightKnown)
                        {
                            TrackerUnit.HeightOverGround =
                                CalibrationHelper.CalculateCameraHeight(firstCalibrationPoint,
                                    secondCalibrationPoint);
                        }

                        break;
                    case CameraCalibrationSteps.InstallationHeight:
                        // A height typed by the user replaces the estimate and is marked as known.
                        if (heightInputUserControl.IsHeightChanged)
                        {
                            TrackerUnit.IsHeightKnown = true;
                            TrackerUnit.HeightOverGround = heightInputUserControl.HeightInMeters;
                        }

                        (double pitch, double roll) = CalibrationHelper.CalculateCameraPitchAndRoll(
                            TrackerUnit.HeightOverGround, firstCalibrationPoint, secondCalibrationPoint,
                            out PtzCalibrationInfo ptzCalibrationInfo);

                        // Pitch or roll that is NaN or outside ±100 stops the wizard on this step
                        // without saving anything; for example, a roll of 120 shows the failure
                        // text.
                        if (double.IsNaN(pitch) || pitch < -100 || pitch > 100 ||
                            double.IsNaN(roll) || roll < -100 || roll > 100)
                        {
                            Log.Error($"Pitch and roll is out of limits ({pitch}, {roll}");

                            WizardWindow.SetStep(WizardWindow.StepIndex,
                                "Error: Calibration failed",
                                "Could not calculate camera orientation. Check camera mounting.",
                                string.Empty);

                            return;
                        }

                        TrackerUnit.Pitch = pitch;
                        TrackerUnit.Roll = roll;
                        TrackerUnit.PtzCalibrationInfo = ptzCalibrationInfo;
                        break;
                    case CameraCalibrationSteps.CameraPosition:
                    case CameraCalibrationSteps.Point1Ptz:
                    case CameraCalibrationSteps.Point2Location:
                    case CameraCalibrationSteps.Validate:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                // Any failure while committing shows the error step and does not advance.
                HandleError(ex);
                return;
            }

            // Only steps ordered before InstallationHeight add step info.
            if (step < CameraCalibrationSteps.InstallationHeight)
            {
                CreateCalibrationStepInfo(true);
            }

            // Next always moves to the next index; past the final step, StartNewStep reaches its
            // default case and ends the wizard.
            int nextStepIndex = WizardWindow.StepIndex + 1;
            StartNewStep((CameraCalibrationSteps) nextStepIndex);
        }

        private void WizardWindow_OnStepChanged(object sender, EventArgs e)
        {
            // A step change made by the window, such as Back, rebuilds that step from scratch.
            StartNewStep((CameraCalibrationSteps) WizardWindow.StepIndex);
        }

        private void WizardWindow_OnLinkClicked(object sender, EventArgs e)
        {
            switch ((CameraCalibrationSteps) WizardWindow.StepIndex)
            {
                // On these steps the link means choosing another landmark, so the wizard returns
                // to pointing the camera.
                case CameraCalibrationSteps.Point1Location:
                case CameraCalibrationSteps.Validate:
                    CleanupStep();
                    StepPointPtzPrepare(CameraCalibrationSteps.Point1Ptz);
                    break;
                case CameraCalibrationSteps.Point1Tilt:
                case CameraCalibrationSteps.Point2Tilt:
                    // Link 0 aims 40 pixels above the view centre (tilt up); any other link aims
                    // 40 pixels below it.
                    int height = WizardWindow.ClickedLinkIndex == 0 ? -40 : 40;
                    VideoPanelPtz.PtzControl.SetRelativePtz(VideoPanelPtz.Width / 2,
                        VideoPanelPtz.Height / 2 + height,
                        VideoPanelPtz.Width, VideoPanelPtz.Height);
                    break;
                case CameraCalibrationSteps.CameraPosition:
                case CameraCalibrationSteps.Point1Ptz:
                case CameraCalibrationSteps.Point2Location:
                case CameraCalibrationSteps.InstallationHeight:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void VideoPanelPtz_OnMouseUp(object sender, MouseEventArgs e)
        {
            // The x coordinate is fixed at the centre, so a click changes only the tilt toward the
            // clicked height.
            VideoPanelPtz.PtzControl.SetRelativePtz(VideoPanelPtz.Width / 2, e.Y,
                VideoPanelPtz.Width, VideoPanelPtz.Height);
        }

        private void HeightInputUserControl_OnNewHeight(object sender, EventArgs e)
        {
            WizardWindow.ActionButtonText = "Next";
        }

        private void VideoPanelPtz_OnPaintOverlays(object sender, PaintEventArgs e)
        {
            CameraCalibrationSteps step = (CameraCalibrationSteps) WizardWindow.StepIndex;
            Point messageLocation;

            switch (step)
            {
                case CameraCalibrationSteps.Point1Ptz:
                    // Places the hint below and slightly left of the video centre.
                    messageLocation = new Point(VideoPanelPtz.Width / 2 - 90, VideoPanelPtz.Height / 2 + 70);

                    DrawTextInVideo("Click to point the camera",
                        e.Graphics, messageLocation);
                    break;
                case CameraCalibrationSteps.Point1Tilt:
                case CameraCalibrationSteps.Point2Tilt:

                    // Without a landmark there is no tilt target to draw.
                    if (targetPrimitive.Location == null)
                    {
                        break;
                    }

                    Brush ellipseBrush = new SolidBrush(Color.FromArgb(200, TelvonexColors.Yellow4));
                    Pen ellipsePen = new Pen(Color.White, 3);
                    Pen dottedLinesPen = new Pen(Color.White, 2);
                    Point ellipseLocation = new Point(VideoPanelPtz.Width / 2, VideoPanelPtz.Height / 2);

                    dottedLinesPen.DashStyle = DashStyle.Dot;

                    // The 200 by 80 ellipse is centred on the view and marks where the landmark
                    // should appear.
                    e.Graphics.FillEllipse(ellipseBrush,
                        new Rectangle(ellipseLocation - new Size(100, 40), new Size(200, 80)));
                    e.Graphics.DrawEllipse(ellipsePen,
                        new Rectangle(ellipseLocation - new Size(100, 40), new Size(200, 80)));
                    ellipseBrush.Dispose();
                    ellipsePen.Dispose();

                    // The feet of the silhouette rest at the view centre, next to the landmark.
                    DrawHumanSilhouette(e.Graphics, true);

                    messageLocation = new Point(VideoPanelPtz.Width / 2 + 10, VideoPanelPtz.Height / 2 + 50);
                    DrawTextInVideo("Click to adjust the tilt so the person is\n" +
                                    "standing on the ground next to the landmark",
                        e.Graphics, messageLocation);

                    // The tilt guide is drawn only when the cursor is over the video and not over
                    // the map window.
                    if (!VideoPanelPtz.ClientRectangle.Contains(VideoPanelPtz.PointToClient(Cursor.Position)) ||
                        MapWindow.Bounds.Contains(Cursor.Position))
                    {
                        dottedLinesPen.Dispose();
                        break;
                    }

                    // The cursor's vertical offset from the view centre; a click there tilts the
                    // camera by the same amount.
                    int y = VideoPanelPtz.PointToClient(Cursor.Position).Y - VideoPanelPtz.Height / 2;
                    // A 100-pixel horizontal line at the cursor height and a vertical line from
                    // the centre show where a click will tilt to.
                    e.Graphics.DrawLine(dottedLinesPen,
                        ellipseLocation + new Size(-50, y),
                        ellipseLocation + new Size(50, y));
                    e.Graphics.DrawLine(dottedLinesPen,
                        ellipseLocation, ellipseLocation + new Size(0, y));
                    dottedLinesPen.Dispose();
                    break;
                case CameraCalibrationSteps.Validate:
                    // In validation the silhouette stands at the bottom of the picture, where a
                    // person at the target would appear.
                    DrawHumanSilhouette(e.Graphics, false);
                    break;
                case CameraCalibrationSteps.CameraPosition:
                case CameraCalibrationSteps.Point1Location:
                case CameraCalibrationSteps.Point2Location:
                case CameraCalibrationSteps.InstallationHeight:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void DrawHumanSilhouette(Graphics graphics, bool centerOnFeet)
        {
            Rectangle paintArea = VideoPanelPtz.DestRectangle;

            // User settings give the default object sizes; the unit's own tracking parameters take
            // precedence when present.
            TrackingParameters trackingParams = UserSettings.Parameters.TrackingParameters;

            if (TrackerUnit?.TrackingSettings?.TrackingParameters != null)
            {
                trackingParams = TrackerUnit?.TrackingSettings?.TrackingParameters;
            }

            if (trackingParams == null)
            {
                return;
            }

            // The figure fills the same share of the picture height that the object takes of
            // object plus head and foot space; for example, 1.8 m out of 2.0 m on a 500-pixel
            // picture gives a 450-pixel figure with 25 pixels of foot space.
            double areaHeightMeters = trackingParams.ObjectHeightMeters +
                                      trackingParams.HeadSpaceMeters +
                                      trackingParams.FootSpaceMeters;

            int silhouetteHeight =
                (int) (trackingParams.ObjectHeightMeters / areaHeightMeters * paintArea.Height);

            int footHeight =
                (int) (trackingParams.FootSpaceMeters / areaHeightMeters * paintArea.Height);

            // When the field of view is reported as zero, a fixed 20% of the picture height is
            // used.
            if (TrackerUnit != null && TrackerUnit.PtzInfo.MaxFieldOfView == 0)
            {
                silhouetteHeight = paintArea.Height / 5; //Hardcoded 20% height
            }

            double imageRatio = (double) blackSilhouette.Width / blackSilhouette.Height;
            int top;

            // When centred on the feet, the figure's bottom sits at the panel's vertical centre;
            // otherwise the feet sit footHeight above the picture's bottom edge.
            if (centerOnFeet)
            {
                top = VideoPanelPtz.Height / 2 - silhouetteHeight;
            }
            else
            {
                top = paintArea.Top + paintArea.Height - footHeight - silhouetteHeight;
            }

            // Moves the figure 10 pixels down in both placements.
            top += 10;
            // The figure starts at the panel's horizontal centre, and its width keeps the image's
            // aspect ratio.
            Rectangle area = new Rectangle(VideoPanelPtz.Width / 2, top,
                (int) (silhouetteHeight * imageRatio), silhouetteHeight);

            graphics.DrawImage(whiteSilhouette, area);
            area.Offset(-1, +1);
            graphics.DrawImage(blackSilhouette, area);
        }
    }
}
