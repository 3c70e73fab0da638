/*
 * Edits per-camera tracking options (zoom level, object switching, prioritized scenario, object
 * type filter and pan/tilt/zoom speed) on a TrackerUnit. LoadSettings hands off to Init, which
 * creates missing TrackingSettings, copies the stored values into the controls, fills the scenario
 * list and then applies the enable rules. Every control change goes through Control_ValueChanged,
 * which raises the base change notification and reapplies UpdateEnableStates. Those rules can also
 * change values, such as forcing "only this scenario" on. SaveSettings writes the controls back
 * into the same Camera object.
 */
using Telvonex.ApplicationTracking;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Tracking;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObjectClassFilter = Telvonex.RadarTracker.Tracking.ObjectClassFilter;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// Edits the tracking settings and camera speed of Camera. LoadSettings copies them into the
    /// controls and SaveSettings writes the controls back.
    /// </summary>
    internal sealed class CameraSettingsUserControl : BaseSettingsUserControlImpl
    {
        private IContainer components;
        private Caption zoomLevelCaption;
        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl zoomLevelSlider;
        private System.Windows.Forms.ComboBox trackScenarioComboBox;
        private Caption trackScenarioCaption;
        private System.Windows.Forms.CheckBox humanCheckBox;
        private System.Windows.Forms.CheckBox vehicleCheckBox;
        private Caption objectTypeFilterCaption;
        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl objectSwitchingSliderControl;
        private Caption objectSwitchingCaption;
        private System.Windows.Forms.CheckBox unidentifiedCheckBox;
        private System.Windows.Forms.CheckBox trackScenarioCheckBox;
        private Caption cameraSpeedCaption;
        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl panSliderControl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl tiltSliderControl;
        private System.Windows.Forms.Label label3;
        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl zoomSliderControl;

        /// <summary>
        /// LoadSettings and SaveSettings change this object's TrackingSettings and CameraSpeed in
        /// place, and Init may give it a new TrackingSettings.
        /// </summary>
        public TrackerUnit Camera { get; set; }

        /// <summary>
        /// SetupScenarios reads this only during Init, so it must be set before LoadSettings for
        /// its areas to appear in the combo box.
        /// </summary>
        public IList<FilterArea> FilterAreaList { get; set; }

        public CameraSettingsUserControl()
        {
            // Hooks every slider, caption toggle and check box to Control_ValueChanged. The combo
            // box handler is added later by SetupScenarios.
            InitializeComponent();
        }

        /// <summary>
        /// The base Load handler calls this. With no Camera set, the controls keep their designer
        /// defaults.
        /// </summary>
        public override void LoadSettings()
        {
            if (Camera == null) return;
            Init();
        }

        /// <summary>
        /// Expects Camera and Camera.TrackingSettings to be non-null. Init creates TrackingSettings
        /// when it is missing.
        /// </summary>
        public override void SaveSettings()
        {
            // The slider value is stored only while the toggle is on. With the toggle off, any
            // stored parameters are dropped.
            if (zoomLevelCaption.IsToggleOn)
            {
                // The converter starts from the existing parameters, so it needs an instance to
                // work on.
                if (Camera.TrackingSettings.TrackingParameters == null)
                {
                    Camera.TrackingSettings.TrackingParameters = new TrackingParameters();
                }
                // The converter gets the current parameters and the slider's 0 to 100 value, and
                // its result replaces the stored parameters.
                Camera.TrackingSettings.TrackingParameters = ZoomLevelConverter.GetTrackingParameters(
                    Camera.TrackingSettings.TrackingParameters,
                    zoomLevelSlider.Value);
            }
            else
            {
                // Init reads null parameters as "zoom level off".
                Camera.TrackingSettings.TrackingParameters = null;
            }

            // Both values are written whatever the toggle state, so the duration is kept even
            // while switching is off.
            Camera.TrackingSettings.IsObjectSwitchingEnabled = objectSwitchingCaption.IsToggleOn;
            Camera.TrackingSettings.ObjectSwitchingDurationSeconds = objectSwitchingSliderControl.Value;

            // While the scenario caption is disabled, the stored scenario values are left
            // unchanged.
            if (trackScenarioCaption.Enabled)
            {
                // The toggle and check box values here are those left after UpdateEnableStates,
                // which may have forced the check box on.
                Camera.TrackingSettings.UseScenario = trackScenarioCaption.IsToggleOn;
                Camera.TrackingSettings.OnlyOneScenario = trackScenarioCheckBox.Checked;
                // The "no scenarios" placeholder is a string, so it never replaces the stored
                // Scenario.
                if (trackScenarioComboBox.SelectedItem is FilterArea selectedScenario)
                {
                    // If no scenario is selected, for example because no Id matched during Init,
                    // the stored Scenario stays as it was.
                    Camera.TrackingSettings.Scenario = selectedScenario;
                }
            }

            // All three types are stored as "filters off", not as a full set. Init maps filters
            // off back to all boxes checked. With no box checked, the filter is on with an empty
            // set.
            if (humanCheckBox.Checked && vehicleCheckBox.Checked && unidentifiedCheckBox.Checked)
            {
                Camera.TrackingSettings.UseObjectClassFilters = false;
            }
            else
            {
                Camera.TrackingSettings.UseObjectClassFilters = true;
                // The set is cleared first so that types unchecked since the last save do not stay
                // in it. For example, Human and Vehicle checked gives UseObjectClassFilters true
                // with the set {Human, Vehicle}.
                Camera.TrackingSettings.ObjectClassFilterSet.Clear();
                if (humanCheckBox.Checked)
                {
                    Camera.TrackingSettings.ObjectClassFilterSet.Add(ObjectClassFilter.Human);
                }
                if (vehicleCheckBox.Checked)
                {
                    Camera.TrackingSettings.ObjectClassFilterSet.Add(ObjectClassFilter.Vehicle);
                }
                if (unidentifiedCheckBox.Checked)
                {
                    Camera.TrackingSettings.ObjectClassFilterSet.Add(ObjectClassFilter.Unidentified);
                }
            }

            if (cameraSpeedCaption.IsToggleOn)
            {
                // The speed sliders range from 0 to 1, and these values are stored as they are.
                Camera.CameraSpeed.Pan = panSliderControl.Value;
                Camera.CameraSpeed.Tilt = tiltSliderControl.Value;
                Camera.CameraSpeed.Zoom = zoomSliderControl.Value;
            }
            else
            {
                // Init sets the toggle from CameraSpeed.Enabled, so a fresh default instance
                // stands for "off".
                Camera.CameraSpeed = new CameraSpeed();
            }
        }

        /// <summary>
        /// LoadSettings calls this only with a non-null Camera. Setting control values here raises
        /// their change events, so Control_ValueChanged also runs during loading.
        /// </summary>
        private void Init()
        {
            // Later steps and SaveSettings dereference TrackingSettings without checking, so it is
            // created here when missing.
            if (Camera.TrackingSettings == null)
            {
                Camera.TrackingSettings = new TrackingSettings();
            }

            var trackingParameters = Camera.TrackingSettings.TrackingParameters;
            // With null parameters, neither the toggle nor the slider is set here.
            // UpdateEnableStates then fills the slider from the global parameters.
            if (trackingParameters != null)
            {
                zoomLevelCaption.IsToggleOn = true;
                zoomLevelSlider.Value = ZoomLevelConverter.GetZoomFactor(trackingParameters);
            }

            // Comparing with true turns a null chain into false.
            objectSwitchingCaption.IsToggleOn = Camera?.TrackingSettings?.IsObjectSwitchingEnabled == true;
            objectSwitchingSliderControl.Value = Camera?.TrackingSettings?.ObjectSwitchingDurationSeconds ?? 0;

            if (Camera != null)
            {
                trackScenarioCaption.IsToggleOn = Camera.TrackingSettings.UseScenario;
                trackScenarioCheckBox.Checked = Camera.TrackingSettings.OnlyOneScenario;
                // Runs after the toggles are set, because it calls UpdateEnableStates, which reads
                // them.
                SetupScenarios();

                // A disabled filter checks every box. Otherwise only the types in the set are
                // checked, so UseObjectClassFilters true with {Vehicle} leaves only Vehicle
                // checked.
                humanCheckBox.Checked = !Camera.TrackingSettings.UseObjectClassFilters || Camera.TrackingSettings.ObjectClassFilterSet.Contains(ObjectClassFilter.Human);
                vehicleCheckBox.Checked = !Camera.TrackingSettings.UseObjectClassFilters || Camera.TrackingSettings.ObjectClassFilterSet.Contains(ObjectClassFilter.Vehicle);
                unidentifiedCheckBox.Checked = !Camera.TrackingSettings.UseObjectClassFilters || Camera.TrackingSettings.ObjectClassFilterSet.Contains(ObjectClassFilter.Unidentified);

                // Only Enabled decides the toggle, whatever the three speed values are.
                cameraSpeedCaption.IsToggleOn = Camera.CameraSpeed.Enabled;
                // When speed is off, the sliders keep their designer value of 1, which shows as
                // 100%.
                if (cameraSpeedCaption.IsToggleOn)
                {
                    panSliderControl.Value = Camera.CameraSpeed.Pan;
                    tiltSliderControl.Value = Camera.CameraSpeed.Tilt;
                    zoomSliderControl.Value = Camera.CameraSpeed.Zoom;
                }
            }
            // Runs last so the enable rules see every value loaded above. It also covers the early
            // return in SetupScenarios.
            UpdateEnableStates();
        }

        /// <summary>
        /// Besides enabling controls, this can change values. It forces "only this scenario" on,
        /// and it resets the zoom slider.
        /// </summary>
        private void UpdateEnableStates()
        {
            // The zoom slider stays visible while disabled, because below it shows the global zoom
            // value.
            zoomLevelSlider.Enabled = zoomLevelCaption.IsToggleOn;

            objectSwitchingSliderControl.Enabled = objectSwitchingCaption.IsToggleOn;

            // A string item at index 0 is the placeholder, meaning no scenarios are available.
            var hasScenario = trackScenarioComboBox.Items.Count > 0 && trackScenarioComboBox.Items[0] is FilterArea;
            // The combo box needs an enabled caption, the toggle on and at least one real
            // scenario.
            trackScenarioComboBox.Enabled = trackScenarioCaption.Enabled && trackScenarioCaption.IsToggleOn && hasScenario;
            // While switching is on, the box is locked, because the next step keeps it checked.
            trackScenarioCheckBox.Enabled = trackScenarioCaption.IsToggleOn && !objectSwitchingCaption.IsToggleOn;


            // Switching together with a prioritized scenario is only allowed with "only this
            // scenario". The box is also disabled at this point, so it cannot be unchecked.
            if (trackScenarioCaption.IsToggleOn && objectSwitchingCaption.IsToggleOn)
            {
                trackScenarioCheckBox.Checked = true;
            }

            // Switching cannot be turned on while the scenario only prioritizes.
            objectSwitchingCaption.Enabled = !trackScenarioCaption.IsToggleOn || trackScenarioCheckBox.Checked;

            // Runs on every call, so turning the toggle off at once replaces any value the user
            // had set.
            if (!zoomLevelCaption.IsToggleOn)
            {
                // With zoom level off, the slider shows the zoom from the global tracking
                // parameters.
                zoomLevelSlider.Value = ZoomLevelConverter.GetZoomFactor(UserSettings.Parameters.TrackingParameters);
            }

            // The speed sliders keep their values while disabled, but SaveSettings ignores them
            // when the toggle is off.
            panSliderControl.Enabled = cameraSpeedCaption.IsToggleOn;
            tiltSliderControl.Enabled = cameraSpeedCaption.IsToggleOn;
            zoomSliderControl.Enabled = cameraSpeedCaption.IsToggleOn;
        }

        /// <summary>
        /// Adds items to the combo box without removing existing ones, and Init calls it once per
        /// load.
        /// </summary>
        private void SetupScenarios()
        {
            // Only exclusion and inclusion areas count as scenarios. A null list is treated as
            // empty.
            var areas = FilterAreaList?.Where(f => f.Type == FilterAreaType.Exclude || f.Type == FilterAreaType.Include) ?? new List<FilterArea>();
            // Converted to object[] so that the combo box AddRange accepts it.
            var scenarios = areas.ToArray<object>();
            if (!scenarios.Any())
            {
                // Being a string and not a FilterArea is what UpdateEnableStates and SaveSettings
                // use to recognise this placeholder.
                trackScenarioComboBox.Items.Add("No RMD scenarios available");
                trackScenarioComboBox.SelectedIndex = 0;
                // The early return skips the selection handler. Init still calls
                // UpdateEnableStates.
                return;
            }

            trackScenarioComboBox.Items.AddRange(scenarios);

            // The existing comment's cleared selection leaves SelectedItem null, so SaveSettings
            // keeps the stored Scenario.
            if (Camera.TrackingSettings.Scenario != null)
            {
                // Matched by Id, since the stored scenario need not be the same instance. If no Id
                // matches, the selection is cleared.
                trackScenarioComboBox.SelectedItem = areas.FirstOrDefault(s => s.Id == Camera.TrackingSettings.Scenario.Id);
            }
            else if (trackScenarioComboBox.Items.Count > 0)
            {
                // With no stored scenario, the first area is preselected. SaveSettings stores it
                // if the scenario caption is enabled, even when the user never picked it.
                trackScenarioComboBox.SelectedIndex = 0;
            }

            // Called here as well as at the end of Init so the combo box enable state reflects the
            // list just filled.
            UpdateEnableStates();
            // Subscribed after the initial selection, so loading does not raise OnValueChanged.
            trackScenarioComboBox.SelectedIndexChanged += Control_ValueChanged;
        }

        /// <summary>
        /// Setting Checked inside UpdateEnableStates re-enters this handler once. The second pass
        /// changes nothing.
        /// </summary>
        private void Control_ValueChanged(object sender, EventArgs e)
        {
            // Tells the owner first, then updates the enable rules and any forced values for the
            // new state.
            FireOnValueChanged();
            UpdateEnableStates();
        }

        protected override void Dispose(bool disposing)
        {
            // Also releases the components container when one exists, before the base control
            // disposes its child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls. The speed sliders run from 0 to 1 and show percent, the switching
        /// slider runs from 1 to 10 seconds with a default of 4, and the zoom level slider runs
        /// from 0 to 100 with a default of 50. The three type boxes and the scenario check box
        /// start checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.humanCheckBox = new System.Windows.Forms.CheckBox();
            this.vehicleCheckBox = new System.Windows.Forms.CheckBox();
            this.trackScenarioComboBox = new System.Windows.Forms.ComboBox();
            this.unidentifiedCheckBox = new System.Windows.Forms.CheckBox();
            this.trackScenarioCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.zoomSliderControl = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.tiltSliderControl = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.panSliderControl = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.cameraSpeedCaption = new Caption();
            this.objectSwitchingSliderControl = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.objectSwitchingCaption = new Caption();
            this.objectTypeFilterCaption = new Caption();
            this.trackScenarioCaption = new Caption();
            this.zoomLevelCaption = new Caption();
            this.zoomLevelSlider = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.SuspendLayout();
            // 
            // humanCheckBox
            // 
            this.humanCheckBox.AutoSize = true;
            this.humanCheckBox.Checked = true;
            this.humanCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.humanCheckBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.humanCheckBox.Location = new System.Drawing.Point(48, 500);
            this.humanCheckBox.Name = "humanCheckBox";
            this.humanCheckBox.Size = new System.Drawing.Size(68, 21);
            this.humanCheckBox.TabIndex = 12;
            this.humanCheckBox.Text = "Human";
            this.humanCheckBox.UseVisualStyleBackColor = true;
            this.humanCheckBox.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // vehicleCheckBox
            // 
            this.vehicleCheckBox.AutoSize = true;
            this.vehicleCheckBox.Checked = true;
            this.vehicleCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.vehicleCheckBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.vehicleCheckBox.Location = new System.Drawing.Point(48, 473);
            this.vehicleCheckBox.Name = "vehicleCheckBox";
            this.vehicleCheckBox.Size = new System.Drawing.Size(67, 21);
            this.vehicleCheckBox.TabIndex = 11;
            this.vehicleCheckBox.Text = "Vehicle";
            this.vehicleCheckBox.UseVisualStyleBackColor = true;
            this.vehicleCheckBox.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // trackScenarioComboBox
            // 
            this.trackScenarioComboBox.BackColor = System.Drawing.Color.White;
            this.trackScenarioComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.trackScenarioComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.trackScenarioComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackScenarioComboBox.FormattingEnabled = true;
            this.trackScenarioComboBox.Location = new System.Drawing.Point(27, 393);
            this.trackScenarioComboBox.Name = "trackScenarioComboBox";
            this.trackScenarioComboBox.Size = new System.Drawing.Size(170, 25);
            this.trackScenarioComboBox.TabIndex = 9;
            // 
            // unidentifiedCheckBox
            // 
            this.unidentifiedCheckBox.AutoSize = true;
            this.unidentifiedCheckBox.Checked = true;
            this.unidentifiedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.unidentifiedCheckBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.unidentifiedCheckBox.Location = new System.Drawing.Point(48, 527);
            this.unidentifiedCheckBox.Name = "unidentifiedCheckBox";
            this.unidentifiedCheckBox.Size = new System.Drawing.Size(80, 21);
            this.unidentifiedCheckBox.TabIndex = 13;
            this.unidentifiedCheckBox.Text = "Unknown";
            this.unidentifiedCheckBox.UseVisualStyleBackColor = true;
            this.unidentifiedCheckBox.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // trackScenarioCheckBox
            // 
            this.trackScenarioCheckBox.AutoSize = true;
            this.trackScenarioCheckBox.Checked = true;
            this.trackScenarioCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.trackScenarioCheckBox.Enabled = false;
            this.trackScenarioCheckBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackScenarioCheckBox.Location = new System.Drawing.Point(204, 395);
            this.trackScenarioCheckBox.Name = "trackScenarioCheckBox";
            this.trackScenarioCheckBox.Size = new System.Drawing.Size(155, 21);
            this.trackScenarioCheckBox.TabIndex = 10;
            this.trackScenarioCheckBox.Text = "Only track events from this scenario";
            this.trackScenarioCheckBox.UseVisualStyleBackColor = true;
            this.trackScenarioCheckBox.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(44, 233);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 17);
            this.label1.TabIndex = 28;
            this.label1.Text = "Pan";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(44, 270);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(25, 17);
            this.label2.TabIndex = 30;
            this.label2.Text = "Tilt";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(44, 307);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 17);
            this.label3.TabIndex = 32;
            this.label3.Text = "Zoom";
            // 
            // zoomSliderControl
            // 
            this.zoomSliderControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zoomSliderControl.BackColor = System.Drawing.Color.White;
            this.zoomSliderControl.SetSliderInverted(false);
            this.zoomSliderControl.Location = new System.Drawing.Point(92, 306);
            this.zoomSliderControl.Maximum = 1D;
            this.zoomSliderControl.Minimum = 0D;
            this.zoomSliderControl.Name = "zoomSliderControl";
            this.zoomSliderControl.NumberOfDecimals = 0;
            this.zoomSliderControl.ShowPercent = true;
            this.zoomSliderControl.Size = new System.Drawing.Size(326, 22);
            this.zoomSliderControl.TabIndex = 7;
            this.zoomSliderControl.SetUnit("");
            this.zoomSliderControl.Value = 1D;
            this.zoomSliderControl.OnValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // tiltSliderControl
            // 
            this.tiltSliderControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tiltSliderControl.BackColor = System.Drawing.Color.White;
            this.tiltSliderControl.SetSliderInverted(false);
            this.tiltSliderControl.Location = new System.Drawing.Point(92, 269);
            this.tiltSliderControl.Maximum = 1D;
            this.tiltSliderControl.Minimum = 0D;
            this.tiltSliderControl.Name = "tiltSliderControl";
            this.tiltSliderControl.NumberOfDecimals = 0;
            this.tiltSliderControl.ShowPercent = true;
            this.tiltSliderControl.Size = new System.Drawing.Size(326, 22);
            this.tiltSliderControl.TabIndex = 6;
            this.tiltSliderControl.SetUnit("");
            this.tiltSliderControl.Value = 1D;
            this.tiltSliderControl.OnValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // panSliderControl
            // 
            this.panSliderControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panSliderControl.BackColor = System.Drawing.Color.White;
            this.panSliderControl.SetSliderInverted(false);
            this.panSliderControl.Location = new System.Drawing.Point(92, 232);
            this.panSliderControl.Maximum = 1D;
            this.panSliderControl.Minimum = 0D;
            this.panSliderControl.Name = "panSliderControl";
            this.panSliderControl.NumberOfDecimals = 0;
            this.panSliderControl.ShowPercent = true;
            this.panSliderControl.Size = new System.Drawing.Size(326, 22);
            this.panSliderControl.TabIndex = 5;
            this.panSliderControl.SetUnit("");
            this.panSliderControl.Value = 1D;
            this.panSliderControl.OnValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // cameraSpeedCaption
            // 
            this.cameraSpeedCaption.BackColor = System.Drawing.Color.White;
            this.cameraSpeedCaption.HelpText = "Decrease the camera speed to avoid overshooting PTZ control on systems with high n" +
    "etwork latency";
            this.cameraSpeedCaption.IsToggleOn = false;
            this.cameraSpeedCaption.Location = new System.Drawing.Point(27, 185);
            this.cameraSpeedCaption.Name = "cameraSpeedCaption";
            this.cameraSpeedCaption.ShowToggleButton(true);
            this.cameraSpeedCaption.Size = new System.Drawing.Size(274, 32);
            this.cameraSpeedCaption.TabIndex = 4;
            this.cameraSpeedCaption.SetTitle("Camera speed");
            this.cameraSpeedCaption.OnToggleChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // objectSwitchingSliderControl
            // 
            this.objectSwitchingSliderControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.objectSwitchingSliderControl.BackColor = System.Drawing.Color.White;
            this.objectSwitchingSliderControl.SetSliderInverted(false);
            this.objectSwitchingSliderControl.Location = new System.Drawing.Point(27, 141);
            this.objectSwitchingSliderControl.Maximum = 10D;
            this.objectSwitchingSliderControl.Minimum = 1D;
            this.objectSwitchingSliderControl.Name = "objectSwitchingSliderControl";
            this.objectSwitchingSliderControl.NumberOfDecimals = 0;
            this.objectSwitchingSliderControl.ShowPercent = false;
            this.objectSwitchingSliderControl.Size = new System.Drawing.Size(391, 22);
            this.objectSwitchingSliderControl.TabIndex = 3;
            this.objectSwitchingSliderControl.SetUnit("seconds");
            this.objectSwitchingSliderControl.Value = 4D;
            this.objectSwitchingSliderControl.OnValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // objectSwitchingCaption
            // 
            this.objectSwitchingCaption.BackColor = System.Drawing.Color.White;
            this.objectSwitchingCaption.HelpText = "The camera switches between different objects at the specified interval.";
            this.objectSwitchingCaption.IsToggleOn = false;
            this.objectSwitchingCaption.Location = new System.Drawing.Point(27, 103);
            this.objectSwitchingCaption.Name = "objectSwitchingCaption";
            this.objectSwitchingCaption.ShowToggleButton(true);
            this.objectSwitchingCaption.Size = new System.Drawing.Size(274, 32);
            this.objectSwitchingCaption.TabIndex = 2;
            this.objectSwitchingCaption.SetTitle("Switch between objects");
            this.objectSwitchingCaption.OnToggleChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // objectTypeFilterCaption
            // 
            this.objectTypeFilterCaption.BackColor = System.Drawing.Color.White;
            this.objectTypeFilterCaption.HelpText = "The camera only tracks objects of specific types.";
            this.objectTypeFilterCaption.IsToggleOn = false;
            this.objectTypeFilterCaption.Location = new System.Drawing.Point(27, 434);
            this.objectTypeFilterCaption.Name = "objectTypeFilterCaption";
            this.objectTypeFilterCaption.ShowToggleButton(false);
            this.objectTypeFilterCaption.Size = new System.Drawing.Size(274, 32);
            this.objectTypeFilterCaption.TabIndex = 19;
            this.objectTypeFilterCaption.SetTitle("Track on");
            this.objectTypeFilterCaption.OnToggleChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // trackScenarioCaption
            // 
            this.trackScenarioCaption.BackColor = System.Drawing.Color.White;
            this.trackScenarioCaption.HelpText = "Prioritize tracking objects in the selected scenario. To limit tracking to this s" +
    "cenario only, select \"Only track events from this scenario\". You can create or e" +
    "dit scenarios in the radar\'s web interface. ";
            this.trackScenarioCaption.IsToggleOn = false;
            this.trackScenarioCaption.Location = new System.Drawing.Point(27, 355);
            this.trackScenarioCaption.Name = "trackScenarioCaption";
            this.trackScenarioCaption.ShowToggleButton(true);
            this.trackScenarioCaption.Size = new System.Drawing.Size(274, 32);
            this.trackScenarioCaption.TabIndex = 8;
            this.trackScenarioCaption.SetTitle("Prioritize scenario");
            this.trackScenarioCaption.OnToggleChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // zoomLevelCaption
            // 
            this.zoomLevelCaption.BackColor = System.Drawing.Color.White;
            this.zoomLevelCaption.HelpText = "Use a higher value to get more details of tracked objects. Use a lower value when" +
    " objects frequently are out of view.";
            this.zoomLevelCaption.IsToggleOn = false;
            this.zoomLevelCaption.Location = new System.Drawing.Point(27, 27);
            this.zoomLevelCaption.Name = "zoomLevelCaption";
            this.zoomLevelCaption.ShowToggleButton(true);
            this.zoomLevelCaption.Size = new System.Drawing.Size(274, 32);
            this.zoomLevelCaption.TabIndex = 0;
            this.zoomLevelCaption.SetTitle("Zoom level");
            this.zoomLevelCaption.OnToggleChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // zoomLevelSlider
            // 
            this.zoomLevelSlider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.zoomLevelSlider.BackColor = System.Drawing.Color.White;
            this.zoomLevelSlider.SetSliderInverted(false);
            this.zoomLevelSlider.Location = new System.Drawing.Point(27, 65);
            this.zoomLevelSlider.Maximum = 100D;
            this.zoomLevelSlider.Minimum = 0D;
            this.zoomLevelSlider.Name = "zoomLevelSlider";
            this.zoomLevelSlider.NumberOfDecimals = 0;
            this.zoomLevelSlider.ShowPercent = false;
            this.zoomLevelSlider.Size = new System.Drawing.Size(391, 22);
            this.zoomLevelSlider.TabIndex = 1;
            this.zoomLevelSlider.SetUnit("");
            this.zoomLevelSlider.Value = 50D;
            this.zoomLevelSlider.OnValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // CameraSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.zoomSliderControl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tiltSliderControl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panSliderControl);
            this.Controls.Add(this.cameraSpeedCaption);
            this.Controls.Add(this.trackScenarioCheckBox);
            this.Controls.Add(this.unidentifiedCheckBox);
            this.Controls.Add(this.objectSwitchingSliderControl);
            this.Controls.Add(this.objectSwitchingCaption);
            this.Controls.Add(this.humanCheckBox);
            this.Controls.Add(this.vehicleCheckBox);
            this.Controls.Add(this.objectTypeFilterCaption);
            this.Controls.Add(this.trackScenarioComboBox);
            this.Controls.Add(this.trackScenarioCaption);
            this.Controls.Add(this.zoomLevelCaption);
            this.Controls.Add(this.zoomLevelSlider);
            this.Name = "CameraSettingsUserControl";
            this.Size = new System.Drawing.Size(448, 587);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
