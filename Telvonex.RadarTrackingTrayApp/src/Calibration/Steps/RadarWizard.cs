/*
 * A two-step wizard that places a radar on the group's map and then sets the direction it faces.
 * Start attaches the map and wizard handlers and shows the direction arrow; Restore detaches
 * exactly those handlers and clears the map. In the location step, map clicks move the arrow's
 * origin, and Next appears once an origin exists. In the direction step, the user drags the arrow
 * and clicks Finish, which copies the origin and direction into the unit and sends them to the
 * radar. The unit is marked configured only when the send succeeds; a failure shows the error and
 * stays on the direction step so the user can retry.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Radar.Image;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls.Maps;

namespace Telvonex.RadarTrackingTrayApp.Calibration.Steps
{
    /// <summary>
    /// Places and orients the radar on the group's map. On Finish the position and direction are
    /// saved into the unit and sent to the radar: the map image (for an image map), the radar's
    /// position on it, and a calibration point straight ahead of the radar.
    /// </summary>
    internal sealed class RadarWizard : WizardBase
    {
        /// <summary>
        /// These indices are compared with WizardWindow.StepIndex, so they must match the order in
        /// which the window numbers its steps.
        /// </summary>
        private const int LocationStep = 0;
        private const int DirectionStep = 1;

        private readonly ControlGroup controlGroup;
        /// <summary>
        /// Holds the location and direction the user is editing; the unit is changed only when
        /// Finish copies these values into it.
        /// </summary>
        private readonly DirectionPrimitive directionPrimitive = new DirectionPrimitive();
        private readonly IRadarImageService radarImageService = new RadarImageService();
        private readonly ITrackerService trackerService = new TrackerService();

        public RadarWizard(ControlGroup controlGroup, TrackerUnit trackerUnit, MapWindow mapWindow)
            : base(trackerUnit, mapWindow, 2, null)
        {
            this.controlGroup = controlGroup;
            // The arrow reaches a quarter of the map height.
            directionPrimitive.SectorRangeMeters = controlGroup.Map.Height * controlGroup.Map.Scale / 4;
            directionPrimitive.Origin = trackerUnit.Location;
            directionPrimitive.Direction = trackerUnit.Direction;
            // The arrow is hidden until the unit has a location.
            directionPrimitive.Visible = trackerUnit.Location != null;
        }

        public override void Start()
        {
            base.Start();
            // Every subscription here is removed in Restore; a handler added here without a
            // matching removal would stay attached after the wizard ends.
            MapWindow.OnMapClick += MapWindow_OnMapClick;
            WizardWindow.OnActionButtonClicked += WizardWindow_OnActionButtonClicked;
            WizardWindow.OnStepChanged += WizardWindow_OnStepChanged;
            WizardWindow.OnLinkClicked += WizardWindow_OnLinkClicked;
            MapWindow.SetMapPrimitive("radar", directionPrimitive);
            StartStep(LocationStep);
        }

        public override void Restore()
        {
            base.Restore();
            MapWindow.IsSetPointMode = false;
            MapWindow.ClearMapPrimitives();
            MapWindow.OnMapClick -= MapWindow_OnMapClick;
            WizardWindow.OnActionButtonClicked -= WizardWindow_OnActionButtonClicked;
            WizardWindow.OnStepChanged -= WizardWindow_OnStepChanged;
            WizardWindow.OnLinkClicked -= WizardWindow_OnLinkClicked;
        }

        private void StartStep(int step)
        {
            // Point mode is on only during the location step; the click handler also checks the
            // step.
            MapWindow.IsSetPointMode = step == LocationStep;
            if (step == LocationStep)
            {
                WizardWindow.SetStep(LocationStep, "Radar location",
                    "Click at the location in the map where the radar is installed.\n\nClick \"Next\" when done.",
                    "Next");
                // Next is shown only after an origin has been set, by an earlier calibration or by
                // a click.
                WizardWindow.SetActionButtonVisible(directionPrimitive.Origin != null);
            }
            else
            {
                WizardWindow.SetStep(DirectionStep, "Radar direction",
                    "Drag the arrow in the map to the direction the radar is facing, or go [Back] to move the radar." +
                    "\n\nClick \"Finish\" when done.",
                    "Finish");
            }
        }

        private void MapWindow_OnMapClick(MapPoint mapPoint, MouseButtons button)
        {
            if (WizardWindow.StepIndex != LocationStep)
                return;

            directionPrimitive.Origin = mapPoint;
            directionPrimitive.Visible = true;
            // Moving the radar resets the arrow to its default direction, discarding the previous
            // direction.
            directionPrimitive.SetDefaultDirection();
            // Re-entering the step updates the Next button's visibility now that an origin exists.
            StartStep(LocationStep);
        }

        /// <summary>
        /// An async void event handler, so every failure from the send is caught here rather than
        /// escaping.
        /// </summary>
        private async void WizardWindow_OnActionButtonClicked(object sender, EventArgs e)
        {
            if (WizardWindow.StepIndex == LocationStep)
            {
                StartStep(DirectionStep);
                return;
            }

            // The unit takes the new values before sending. If sending fails, the unit keeps them,
            // but IsConfigured and IsComplete stay unset.
            TrackerUnit.Location = directionPrimitive.Origin;
            TrackerUnit.Direction = directionPrimitive.Direction;
            CreateCalibrationStepInfo(true);
            WizardWindow.SetStep(DirectionStep, "Radar direction", "Sending the calibration to the radar...", string.Empty);

            try
            {
                await SendToRadarAsync();
            }
            catch (Exception ex)
            {
                Log.Error("Radar calibration failed", ex);
                TrackerFactory.Instance.TrackError("Radar Calibration Failed", ex);
                WizardWindow.SetStep(DirectionStep, "Error: Calibration failed",
                    "The radar did not accept the calibration: " + ex.Message + "\n\nGo [Back] or click \"Finish\" to try again.",
                    "Finish");
                // The user stays on the direction step; clicking Finish again repeats the whole
                // sequence, including the image upload.
                return;
            }

            TrackerUnit.IsConfigured = true;
            IsComplete = true;
            TrackerFactory.Instance.TrackEvent("Finished Radar Calibration");
            End();
        }

        private void WizardWindow_OnStepChanged(object sender, EventArgs e)
        {
            StartStep(WizardWindow.StepIndex);
        }

        private void WizardWindow_OnLinkClicked(object sender, EventArgs e)
        {
            StartStep(LocationStep);
        }

        private async Task SendToRadarAsync()
        {
            Map map = controlGroup.Map;
            // An image is uploaded only for a map that is not native and has an image path.
            if (!controlGroup.IsNativeMap && !string.IsNullOrEmpty(map.ImageLocation))
                await radarImageService.UploadRadarImageAsync(TrackerUnit.Device, map.ImageLocation);

            // The radar's position is sent as fractions of the map size, not as map coordinates.
            await radarImageService.SetManualRadarPositionAsync(TrackerUnit.Device, new MapImagePoint(map, TrackerUnit.Location));

            // Angle 0 at the arrow's length marks a point straight ahead of the radar. For
            // example, an 800-unit-tall map with scale 0.5 gives 800 × 0.5 / 4 = 100 m. The point
            // is converted to the map using the unit's location and direction, and it is sent both
            // as an image point and as the polar value.
            var ahead = new PolarCoordinate(0, directionPrimitive.SectorRangeMeters);
            MapPoint aheadOnMap = trackerService.TranslatePolarCoordinateToMap(map, TrackerUnit, ahead);
            await radarImageService.SetManualCalibrationPointAsync(TrackerUnit.Device, new MapImagePoint(map, aheadOnMap), ahead);
        }

        /// <summary>
        /// A point on the map image as fractions of its width and height, 0..1 from the top left.
        /// </summary>
        private sealed class MapImagePoint : NormalizedPoint
        {
            /// <summary>
            /// The cast makes the division fractional. For example, point (200, 150) on an 800×600
            /// map becomes (0.25, 0.25).
            /// </summary>
            public MapImagePoint(Map map, MapPoint point)
                : base((double)point.X / map.Width, (double)point.Y / map.Height)
            {
            }
        }
    }
}
