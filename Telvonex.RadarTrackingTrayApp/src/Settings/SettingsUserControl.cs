/*
 * Shows the tracker's user settings in a panel of sliders and drop-down lists and writes edits
 * back. The constructor fills the drop-down lists. The Load handler has the persistence service
 * load parameters and then calls Init to copy UserSettings.Parameters into the controls. Save
 * copies the control values back and persists them. Every control change is forwarded through the
 * single ValueChanged event, so a host can react to edits without knowing the individual controls.
 */
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Persistance;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// Represents a control used for configuring the application.
    /// </summary>
    internal partial class SettingsUserControl : UserControl
    {
        /// <summary>
        /// Raised with this control as sender whenever any slider or drop-down list changes, and
        /// once more after ResetToDefault.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// The fixed quality presets; Init matches the current video parameters against this list
        /// to pick an entry.
        /// </summary>
        private List<VideoProfile> videoQualityProfiles = new List<VideoProfile>();
        private IPersistanceService persistanceService = new PersistanceService();

        /// <summary>
        /// Constructs a new instance of SettingsUserControl.
        /// </summary>
        public SettingsUserControl()
        {
            InitializeComponent();

            VideoParameters high = new VideoParameters(30, 30, 720);
            VideoParameters low = new VideoParameters(8, 50, 320);
            VideoParameters medium = new VideoParameters(15, 40, 500);
            VideoParameters _default = new VideoParameters(-1, -1, 720);

            // The combo box lists the profiles in the order they are added here, so "Default" is
            // the first entry.
            videoQualityProfiles.Add(new VideoProfile("Default", _default));
            videoQualityProfiles.Add(new VideoProfile("Low", low));
            videoQualityProfiles.Add(new VideoProfile("Medium", medium));
            videoQualityProfiles.Add(new VideoProfile("High", high));

            foreach (VideoProfile profile in videoQualityProfiles)
                videoQualityComboBox.Items.Add(profile);

            foreach (ObjectClassFilter value in Enum.GetValues(typeof(ObjectClassFilter)))
                objectTypeFilterComboBox.Items.Add(value);

            // Item order matters: Save and Init treat index 1 as allowing untrusted certificates
            // and index 0 as the default policy.
            certificateTrustPolicyComboBox.Items.Add("Default");
            certificateTrustPolicyComboBox.Items.Add("Allow Untrusted Certificates");
        }

        private void SettingsUserControl_Load(object sender, EventArgs e)
        {
            // Parameters are loaded before Init copies UserSettings.Parameters into the controls,
            // so the controls reflect the state after loading.
            persistanceService.LoadParameters();
            Init();
        }

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            // Funnels every child control change into one notification for the host; nothing is
            // raised when no handler is attached.
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the title of the assembly.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // Falls back to the assembly's file name without extension when there is no title
                // attribute or its title is empty.
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }

                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Gets the version of the assembly.
        /// </summary>
        public Version AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Gets the description of the assembly.
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// Gets the product of the program.
        /// </summary>
        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        /// <summary>
        /// Gets the copyright information of the assembly.
        /// </summary>
        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        /// <summary>
        /// Gets the company of the assembly.
        /// </summary>
        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }

                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        public void Save()
        {
            // Copies the slider values straight into the shared UserSettings.Parameters; the
            // persistence service is called only at the end of this method.
            UserSettings.Parameters.ReturnToHomeTimeoutSeconds = returnToHomeSliderControl.Value;
            UserSettings.Parameters.TrackingParameters.MinViewSizeMeters = minViewSizeSlider.Value;

            // When the "Custom" entry is selected it is a string rather than a VideoProfile, so
            // the existing video parameters are kept unchanged.
            if (videoQualityComboBox.SelectedItem is VideoProfile)
            {
                VideoProfile videoProfile = (VideoProfile)(videoQualityComboBox.SelectedItem);
                UserSettings.Parameters.VideoParameters = videoProfile.VideoParameters;
            }

            UserSettings.Parameters.ObjectClassFilter = (ObjectClassFilter)objectTypeFilterComboBox.SelectedItem;
            // Index 1 is "Allow Untrusted Certificates" as added in the constructor; any other
            // selection saves false.
            UserSettings.Parameters.AllowUntrustedCertificates = (certificateTrustPolicyComboBox.SelectedIndex == 1);

            persistanceService.SaveParameters();
        }

        /// <summary>
        /// Replaces the shared parameters with a freshly constructed Parameters object and
        /// refreshes the controls, but does not call the persistence service; Save must follow for
        /// the reset to be stored.
        /// </summary>
        public void ResetToDefault()
        {
            UserSettings.Parameters = new Parameters();
            Init();

            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        public void Init()
        {
            returnToHomeSliderControl.Value = UserSettings.Parameters.ReturnToHomeTimeoutSeconds;
            minViewSizeSlider.Value = UserSettings.Parameters.TrackingParameters.MinViewSizeMeters;

            // Presets are compared with VideoParameters.Equals. When none matches, nothing is
            // selected and the Custom branch below runs, so parameters that differ from all four
            // presets are shown as Custom.
            videoQualityComboBox.SelectedItem = videoQualityProfiles.Find(p => p.VideoParameters.Equals(UserSettings.Parameters.VideoParameters));
            if (videoQualityComboBox.SelectedItem == null)
            {
                var selectedIndex = videoQualityComboBox.Items.Add("Custom");
                videoQualityComboBox.SelectedIndex = selectedIndex;
            }

            objectTypeFilterComboBox.SelectedItem = UserSettings.Parameters.ObjectClassFilter;

            // Maps the flag to the same index convention that Save reads back.
            certificateTrustPolicyComboBox.SelectedIndex = UserSettings.Parameters.AllowUntrustedCertificates ? 1 : 0;
        }

        #region Event Handlers

        /// <summary>
        /// Propagates the background to the sliders and captions only; the drop-down lists keep
        /// their own colors.
        /// </summary>
        private void SettingsUserControl_BackColorChanged(object sender, EventArgs e)
        {
            this.returnToHomeSliderControl.BackColor = this.BackColor;
            this.minViewSizeSlider.BackColor = this.BackColor;
            this.returnToHomeCaption.BackColor = this.BackColor;
            this.minViewSizeCaption.BackColor = this.BackColor;
            this.videoQualityCaption.BackColor = this.BackColor;
            this.objectTypeFilterCaption.BackColor = this.BackColor;
            this.certificateTrustPolicyCaption.BackColor = this.BackColor;
        }

        /// <summary>
        /// Only the sliders follow the foreground color.
        /// </summary>
        private void SettingsUserControl_ForeColorChanged(object sender, EventArgs e)
        {
            this.returnToHomeSliderControl.ForeColor = this.ForeColor;
            this.minViewSizeSlider.ForeColor = this.ForeColor;
        }
        #endregion
    }
}
