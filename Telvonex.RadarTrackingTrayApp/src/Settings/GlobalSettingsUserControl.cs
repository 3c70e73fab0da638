/*
 * A settings page that moves global tracker parameters between the shared UserSettings.Parameters
 * object and its controls. LoadSettings loads the parameters and then fills the controls through
 * Init. SaveSettings copies the control values back and persists them, and ResetToDefault resets
 * the parameters and fills the controls again. Edits to the slider and both combo boxes pass
 * through Control_ValueChanged to FireOnValueChanged, and the debug toggle calls it directly. The
 * troubleshooting buttons stage log copies and archive the configuration directory. The backup
 * buttons export through MigrationService, or validate an archive and hand it to an elevated
 * process before the app exits.
 */
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Persistence;
using Telvonex.RadarTrackingTrayApp.Util;
using Telvonex.RadarTrackingTrayApp.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// Settings page for global tracker parameters, debug logging, the diagnostics report and
    /// configuration backup. Values reach disk only through persistenceService.
    /// </summary>
    internal sealed class GlobalSettingsUserControl : BaseSettingsUserControlImpl
    {
        private IContainer components;

        private Caption returnToHomeCaption;

        private Caption videoQualityCaption;

        private ComboBox videoQualityComboBox;

        private ComboBox certificateTrustPolicyComboBox;

        private Caption certificateTrustPolicyCaption;

        private Button saveDiagnosticsButton;

        private Label label1;

        private Caption debugLoggingCaption;

        private Label label2;

        private GroupBox troubleshootingGroupBox;

        private PictureBox pictureBox1;

        /// <summary>
        /// Staging folder for copied log files. It sits inside the configuration directory so the
        /// diagnostics archive picks it up, and it is deleted after the archive is written.
        /// </summary>
        private readonly DirectoryInfo logDir = new DirectoryInfo(Parameters.ConfigurationDirectory + "\\Logs");

        /// <summary>
        /// Created once per page; each call to LoadParameters, SaveParameters and ResetParameters
        /// here is paired with reads or writes of UserSettings.Parameters.
        /// </summary>
        private readonly IPersistenceService persistenceService = new PersistenceService();

        /// <summary>
        /// Filled in the constructor in the same order as the combo box items; Init searches it to
        /// map stored parameters back to an item.
        /// </summary>
        private readonly List<VideoProfile> videoQualityProfiles = new List<VideoProfile>();

        private GroupBox groupBox1;

        private GroupBox groupBox2;

        private SliderControl returnToHomeSliderControl;

        private Button importButton;

        private Button exportButton;

        private Label label3;

        /// <summary>
        /// One entry per module whose log files are collected into the diagnostics report.
        /// </summary>
        private readonly List<LogConfiguration> logConfigurationList = new List<LogConfiguration>
        {
                new LogConfiguration("TelvonexRTPSrcFilter", "RtpSrc", "TelvonexRTPSrcFilter.log"),
                new LogConfiguration("TELVONEX Media Parser", "AMP", "RalbeRen.log"),
                new LogConfiguration("TELVONEX Radar Autotracking for PTZ", "RadarTrackingService", "TELVONEX_Radar_Autotracking_for_PTZ.log"),
                new LogConfiguration("TELVONEX Radar Tracking Tray App", "RadarTrackingTrayApp", "TELVONEX_Radar_Tracking_Tray_App.log")
        };

        /// <summary>
        /// InitializeComponent must run first because it creates the buttons and combo boxes used
        /// below. Combo box items are added only here, while Init only chooses the selection.
        /// </summary>
        public GlobalSettingsUserControl()
        {
            InitializeComponent();

            saveDiagnosticsButton.ApplyDefaultStyles();
            exportButton.ApplyDefaultStyles();
            importButton.ApplyDefaultStyles();

            // The Admin image assigned in InitializeComponent is recolored white after the default
            // styles are applied.
            importButton.Image = importButton.Image.Colorize(System.Drawing.Color.White);

            // Init matches stored parameters to these profiles with Equals, so only an exact match
            // shows a named profile. Any other value shows as "Custom".
            videoQualityProfiles.Add(new VideoProfile("Default", new VideoParameters(-1, -1, 720)));
            videoQualityProfiles.Add(new VideoProfile("Low", new VideoParameters(8, 50, 320)));
            videoQualityProfiles.Add(new VideoProfile("Medium", new VideoParameters(15, 40, 500)));
            videoQualityProfiles.Add(new VideoProfile("High", new VideoParameters(30, 30, 720)));

            // The VideoProfile objects themselves are the items, so SelectedItem later yields a
            // profile whose VideoParameters SaveSettings can copy.
            foreach (VideoProfile videoProfile in videoQualityProfiles)
            {
                videoQualityComboBox.Items.Add(videoProfile);
            }

            // The item order matters: SaveSettings and Init treat index 1 as allowing untrusted
            // certificates.
            certificateTrustPolicyComboBox.Items.Add("Default");
            certificateTrustPolicyComboBox.Items.Add("Allow Untrusted Certificates");
        }

        public override void LoadSettings()
        {
            // Parameters must be loaded before Init copies them into the controls.
            persistenceService.LoadParameters();
            Init();

            // Checked by reflection: without a Log.Settings property, the debug toggle and the
            // diagnostics button stay disabled.
            if (typeof(Log).GetProperty("Settings") != null)
            {
                // Log.Settings is read only after the reflection check has shown that the property
                // exists.
                InitDebugLoggingControl();
            }
            else
            {
                debugLoggingCaption.Enabled = false;
                saveDiagnosticsButton.Enabled = false;
            }
        }

        public override void SaveSettings()
        {
            // The slider limits this to whole numbers from 1 to 3600, as set in
            // InitializeComponent.
            UserSettings.Parameters.ReturnToHomeTimeoutSeconds = returnToHomeSliderControl.Value;

            // When "Custom" is selected it is a string, not a VideoProfile, so the stored video
            // parameters are left unchanged.
            if (videoQualityComboBox.SelectedItem is VideoProfile profile)
            {
                UserSettings.Parameters.VideoParameters = profile.VideoParameters;
            }

            // Index 0 ("Default") and -1 (nothing selected) both store false.
            UserSettings.Parameters.AllowUntrustedCertificates = certificateTrustPolicyComboBox.SelectedIndex == 1;

            // Debug logging is not copied here because the toggle handler writes
            // EnableDebugLogging into the parameters as soon as it changes.
            persistenceService.SaveParameters();
        }

        public override void ResetToDefault()
        {
            // This runs before Init so that Init reads the reset values rather than the old ones.
            persistenceService.ResetParameters();
            // The toggle is set explicitly and pushed to the log settings so the running logging
            // matches the reset parameters.
            debugLoggingCaption.IsToggleOn = false;
            LogManagement.UpdateLogSettings(debugLoggingCaption.IsToggleOn);
            Init();

            // Raised after Init so listeners see the reset values.
            FireOnValueChanged();
        }

        private void Init()
        {
            // Assigning selections below raises SelectedIndexChanged when the index changes, so
            // Init can trigger Control_ValueChanged.
            returnToHomeSliderControl.Value = UserSettings.Parameters.ReturnToHomeTimeoutSeconds;
            // Find returns null when no profile equals the stored parameters, and assigning null
            // clears the selection.
            videoQualityComboBox.SelectedItem = videoQualityProfiles.Find(p => p.VideoParameters.Equals(UserSettings.Parameters.VideoParameters));

            // No profile matched the stored parameters, so a "Custom" entry is added and selected.
            if (videoQualityComboBox.SelectedItem == null)
            {
                // Items.Add returns the new index. With the four profiles at 0 to 3, "Custom"
                // lands at 4 and is selected.
                videoQualityComboBox.SelectedIndex = videoQualityComboBox.Items.Add("Custom");
            }

            // True selects index 1, "Allow Untrusted Certificates", and false selects "Default".
            certificateTrustPolicyComboBox.SelectedIndex = UserSettings.Parameters.AllowUntrustedCertificates ? 1 : 0;
        }

        private void InitDebugLoggingControl()
        {
            // When Log.Settings is null, the toggle keeps its designer default of off.
            if (Log.Settings != null)
            {
                debugLoggingCaption.IsToggleOn = UserSettings.Parameters.DebugParameters.EnableDebugLogging;
            }
        }

        private void CopyLogFiles()
        {
            // Created only when missing, so an existing staging folder and its contents are
            // reused.
            if (!logDir.Exists)
            {
                logDir.Create();
            }

            // Each module's log settings are loaded and then flattened into one sequence of all
            // their log files.
            IEnumerable<FileInfo> logFiles = logConfigurationList.Select(config => LogManagement.LoadLogSettings(config)).SelectMany(LogManagement.GetModuleLogFiles);

            foreach (FileInfo logFile in logFiles)
            {
                // A file that fails to copy is tracked and skipped, so the report still holds the
                // other logs.
                try
                {
                    // The destination is the staging folder plus the bare file name, with
                    // overwrite on. Two modules' files with the same name leave only the last one
                    // copied.
                    logFile.CopyTo(logDir.ToString() + "\\" + logFile.Name, true);
                }
                catch (Exception ex)
                {
                    TrackerFactory.Instance.TrackError("Copy Log File Failed", ex);
                }
            }

            // Runs after the copy loop has finished with the files listed by the log settings
            // loaded above.
            Log.Init("RadarTrackingTrayApp", "TELVONEX Radar Tracking Tray App");
        }

        /// <summary>
        /// Shared handler for the slider's OnValueChanged and both combo boxes'
        /// SelectedIndexChanged, as wired in InitializeComponent.
        /// </summary>
        private void Control_ValueChanged(object sender, EventArgs e)
        {
            FireOnValueChanged();
        }

        private void SaveDiagnosticsButton_Click(object sender, EventArgs e)
        {
            // Tracked before the try, so the attempt is recorded even when staging or archiving
            // fails.
            TrackerFactory.Instance.TrackEvent("Save Diagnostics");

            try
            {
                CopyLogFiles();
                // The configuration directory, including the staged Logs folder, is archived. If
                // this throws, the staged copies are not deleted.
                ArchiveCreator.Create(new DirectoryInfo(Parameters.ConfigurationDirectory), "DiagnosticsReport", true);
                // The delete is recursive, so the staging folder goes away together with every
                // copied log.
                logDir.Delete(true);
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Save Diagnostics Report Failed", ex);
                // The exception text is appended so the user sees the cause next to the product
                // name.
                MessageBox.Show("Failed to save diagnostics report. " + ex.Message, Resources.ProductName);
            }
        }

        /// <summary>
        /// The new state is applied to the running logging at once, but it reaches disk only
        /// through a later SaveSettings. A failure is tracked without a message to the user.
        /// </summary>
        private void DebugLoggingCaption_ToggleChanged(object sender, EventArgs e)
        {
            try
            {
                TrackerFactory.Instance.TrackEvent("Changed Debug Logging", "LogSetting", debugLoggingCaption.IsToggleOn ? "ON" : "OFF");
                UserSettings.Parameters.DebugParameters.EnableDebugLogging = debugLoggingCaption.IsToggleOn;
                LogManagement.UpdateLogSettings(debugLoggingCaption.IsToggleOn);
                FireOnValueChanged();
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Update Logging Failed", ex);
            }
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            TrackerFactory.Instance.TrackEvent("Export Configuration");

            try
            {
                // Invariant culture and a pattern without colons keep the default file name valid
                // on Windows.
                string timestamp = DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss", CultureInfo.InvariantCulture);

                using SaveFileDialog saveFileDialog = new SaveFileDialog();

                // The default name joins the machine name and the timestamp, so backups from
                // different machines or times do not collide.
                saveFileDialog.FileName = $"RadarAutotrackingBackup_{Environment.MachineName}_{timestamp}.zip";
                saveFileDialog.Filter = "Zip archives (*.zip) | *.zip";

                // Cancelling returns before anything is written.
                if (DialogResult.OK != saveFileDialog.ShowDialog())
                {
                    return;
                }

                MigrationService migrationService = new MigrationService();
                migrationService.Export(saveFileDialog.FileName);

                // The chosen path fills the first placeholder of ExportDoneMessage. Answering Yes
                // opens the folder that holds the archive.
                if (DialogResult.Yes == MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Resources.ExportDoneMessage, saveFileDialog.FileName), Resources.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Information))
                {
                    ArchiveCreator.ShowInFolder(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Export Configuration Failed", ex);
                MessageBox.Show("Failed to export configuration. " + ex.Message, Resources.ProductName);
            }
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            TrackerFactory.Instance.TrackEvent("Import Configuration");

            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // Only .zip files are offered, matching the format that Export writes.
                openFileDialog.Filter = "Zip archives (*.zip) | *.zip";

                if (DialogResult.OK != openFileDialog.ShowDialog())
                {
                    return;
                }

                MigrationService migrationService = new MigrationService();
                // The archive is validated before the user is asked anything or elevation is
                // requested. A FileNotFoundException from here is reported as an invalid
                // configuration.
                migrationService.Validate(openFileDialog.FileName);

                ElevatedProcess elevatedProcess = new ElevatedProcess();

                // The message shows BackupsDirectory. Answering No returns before any elevated
                // process is started.
                if (DialogResult.Yes != MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Resources.ImportConfirmationMessage, Parameters.BackupsDirectory), Resources.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Information))
                {
                    return;
                }

                // The archive path is quoted so it reaches the elevated process as one argument.
                // If the start fails, the tray app keeps running.
                if (!elevatedProcess.Start($"{Program.ImportConfigurationVerb} \"{openFileDialog.FileName}\""))
                {
                    return;
                }

                // The steps below run only after the elevated process has started successfully.
                Log.Debug("Exiting tray app");

                // The tray app exits only after the elevated restore process has started, from the
                // tray's own loop once this window has closed (Mono ends only a dialog's loop when
                // Exit is called inside it).
                var exitTimer = new Timer { Interval = 1 };
                // A one-millisecond interval makes Exit run on the first tick after the form has
                // closed.
                exitTimer.Tick += (s, a) => Application.Exit();
                exitTimer.Start();
                // Without a parent form nothing is closed, but the timer still ends the
                // application.
                ParentForm?.Close();
            }
            catch (FileNotFoundException ex)
            {
                // A missing file is reported as an error without being tracked, unlike the general
                // failure below.
                MessageBox.Show("Invalid configuration. " + ex.Message, Resources.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                TrackerFactory.Instance.TrackError("Import Configuration Failed", ex);
                MessageBox.Show("Failed to import configuration. " + ex.Message, Resources.ProductName);
            }
        }

        /// <summary>
        /// Releases the designer container if one exists, then lets the base class dispose its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every event handler used on this page. The slider's designer
        /// value of 30 is replaced when Init runs.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalSettingsUserControl));
            this.videoQualityComboBox = new System.Windows.Forms.ComboBox();
            this.certificateTrustPolicyComboBox = new System.Windows.Forms.ComboBox();
            this.certificateTrustPolicyCaption = new RadarTrackingTrayApp.Settings.Caption();
            this.videoQualityCaption = new RadarTrackingTrayApp.Settings.Caption();
            this.returnToHomeCaption = new RadarTrackingTrayApp.Settings.Caption();
            this.saveDiagnosticsButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.debugLoggingCaption = new RadarTrackingTrayApp.Settings.Caption();
            this.label2 = new System.Windows.Forms.Label();
            this.troubleshootingGroupBox = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.importButton = new System.Windows.Forms.Button();
            this.exportButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.returnToHomeSliderControl = new RadarTrackingTrayApp.Controls.SliderControl();
            this.troubleshootingGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // videoQualityComboBox
            // 
            this.videoQualityComboBox.BackColor = System.Drawing.Color.White;
            this.videoQualityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.videoQualityComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.videoQualityComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.videoQualityComboBox.FormattingEnabled = true;
            this.videoQualityComboBox.Location = new System.Drawing.Point(30, 155);
            this.videoQualityComboBox.Name = "videoQualityComboBox";
            this.videoQualityComboBox.Size = new System.Drawing.Size(137, 25);
            this.videoQualityComboBox.TabIndex = 3;
            this.videoQualityComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // certificateTrustPolicyComboBox
            // 
            this.certificateTrustPolicyComboBox.BackColor = System.Drawing.Color.White;
            this.certificateTrustPolicyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.certificateTrustPolicyComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.certificateTrustPolicyComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.certificateTrustPolicyComboBox.FormattingEnabled = true;
            this.certificateTrustPolicyComboBox.Location = new System.Drawing.Point(30, 234);
            this.certificateTrustPolicyComboBox.Name = "certificateTrustPolicyComboBox";
            this.certificateTrustPolicyComboBox.Size = new System.Drawing.Size(215, 25);
            this.certificateTrustPolicyComboBox.TabIndex = 5;
            this.certificateTrustPolicyComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // certificateTrustPolicyCaption
            // 
            this.certificateTrustPolicyCaption.BackColor = System.Drawing.Color.White;
            this.certificateTrustPolicyCaption.HelpText = resources.GetString("certificateTrustPolicyCaption.HelpText");
            this.certificateTrustPolicyCaption.IsToggleOn = false;
            this.certificateTrustPolicyCaption.Location = new System.Drawing.Point(29, 196);
            this.certificateTrustPolicyCaption.Margin = new System.Windows.Forms.Padding(4);
            this.certificateTrustPolicyCaption.Name = "certificateTrustPolicyCaption";
            this.certificateTrustPolicyCaption.ShowToggleButton(false);
            this.certificateTrustPolicyCaption.Size = new System.Drawing.Size(316, 42);
            this.certificateTrustPolicyCaption.TabIndex = 4;
            this.certificateTrustPolicyCaption.TabStop = false;
            this.certificateTrustPolicyCaption.SetTitle("HTTPS certificate trust policy");
            // 
            // videoQualityCaption
            // 
            this.videoQualityCaption.BackColor = System.Drawing.Color.White;
            this.videoQualityCaption.HelpText = "Video quality level to use during configuration. Use a lower profile on slow netw" +
    "orks.";
            this.videoQualityCaption.IsToggleOn = false;
            this.videoQualityCaption.Location = new System.Drawing.Point(29, 116);
            this.videoQualityCaption.Margin = new System.Windows.Forms.Padding(4);
            this.videoQualityCaption.Name = "videoQualityCaption";
            this.videoQualityCaption.ShowToggleButton(false);
            this.videoQualityCaption.Size = new System.Drawing.Size(340, 36);
            this.videoQualityCaption.TabIndex = 2;
            this.videoQualityCaption.TabStop = false;
            this.videoQualityCaption.SetTitle("Video quality");
            // 
            // returnToHomeCaption
            // 
            this.returnToHomeCaption.BackColor = System.Drawing.Color.White;
            this.returnToHomeCaption.HelpText = "Time of inactivity before the PTZ camera returns to its home position.";
            this.returnToHomeCaption.IsToggleOn = false;
            this.returnToHomeCaption.Location = new System.Drawing.Point(29, 41);
            this.returnToHomeCaption.Margin = new System.Windows.Forms.Padding(4);
            this.returnToHomeCaption.Name = "returnToHomeCaption";
            this.returnToHomeCaption.ShowToggleButton(false);
            this.returnToHomeCaption.Size = new System.Drawing.Size(316, 42);
            this.returnToHomeCaption.TabIndex = 0;
            this.returnToHomeCaption.TabStop = false;
            this.returnToHomeCaption.SetTitle("Return to home delay");
            // 
            // saveDiagnosticsButton
            // 
            this.saveDiagnosticsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saveDiagnosticsButton.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.saveDiagnosticsButton.Location = new System.Drawing.Point(21, 73);
            this.saveDiagnosticsButton.Name = "saveDiagnosticsButton";
            this.saveDiagnosticsButton.Size = new System.Drawing.Size(185, 32);
            this.saveDiagnosticsButton.TabIndex = 1;
            this.saveDiagnosticsButton.Text = "Save Diagnostics Report...";
            this.saveDiagnosticsButton.UseVisualStyleBackColor = true;
            this.saveDiagnosticsButton.Click += new System.EventHandler(this.SaveDiagnosticsButton_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(18, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(356, 16);
            this.label1.TabIndex = 15;
            this.label1.Text = "Note! Diagnostics report will include image data from your system.";
            // 
            // debugLoggingCaption
            // 
            this.debugLoggingCaption.BackColor = System.Drawing.Color.White;
            this.debugLoggingCaption.HelpText = "";
            this.debugLoggingCaption.IsToggleOn = false;
            this.debugLoggingCaption.Location = new System.Drawing.Point(21, 25);
            this.debugLoggingCaption.Margin = new System.Windows.Forms.Padding(4);
            this.debugLoggingCaption.Name = "debugLoggingCaption";
            this.debugLoggingCaption.ShowToggleButton(true);
            this.debugLoggingCaption.Size = new System.Drawing.Size(253, 42);
            this.debugLoggingCaption.TabIndex = 0;
            this.debugLoggingCaption.TabStop = false;
            this.debugLoggingCaption.SetTitle("Turn on debug logging");
            this.debugLoggingCaption.OnToggleChanged += new System.EventHandler(this.DebugLoggingCaption_ToggleChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(27, 281);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(319, 16);
            this.label2.TabIndex = 17;
            this.label2.Text = "More options are available in the group and camera settings";
            // 
            // troubleshootingGroupBox
            // 
            this.troubleshootingGroupBox.Controls.Add(this.pictureBox1);
            this.troubleshootingGroupBox.Controls.Add(this.debugLoggingCaption);
            this.troubleshootingGroupBox.Controls.Add(this.saveDiagnosticsButton);
            this.troubleshootingGroupBox.Controls.Add(this.label1);
            this.troubleshootingGroupBox.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.troubleshootingGroupBox.Location = new System.Drawing.Point(413, 14);
            this.troubleshootingGroupBox.Name = "troubleshootingGroupBox";
            this.troubleshootingGroupBox.Size = new System.Drawing.Size(377, 152);
            this.troubleshootingGroupBox.TabIndex = 18;
            this.troubleshootingGroupBox.TabStop = false;
            this.troubleshootingGroupBox.Text = "Troubleshooting";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Admin;
            this.pictureBox1.Location = new System.Drawing.Point(232, 38);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.importButton);
            this.groupBox1.Controls.Add(this.exportButton);
            this.groupBox1.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(413, 182);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(377, 152);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Backup && migration";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Location = new System.Drawing.Point(171, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(200, 73);
            this.label3.TabIndex = 17;
            this.label3.Text = "Use these tools to backup and restore your configuration, or to migrate to another" +
    " system.";
            // 
            // importButton
            // 
            this.importButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.importButton.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.importButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Admin;
            this.importButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.importButton.Location = new System.Drawing.Point(21, 76);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(129, 32);
            this.importButton.TabIndex = 18;
            this.importButton.Text = "Import...";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exportButton.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exportButton.Location = new System.Drawing.Point(21, 38);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(129, 32);
            this.exportButton.TabIndex = 17;
            this.exportButton.Text = "Export...";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.returnToHomeSliderControl);
            this.groupBox2.Controls.Add(this.returnToHomeCaption);
            this.groupBox2.Controls.Add(this.videoQualityCaption);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.videoQualityComboBox);
            this.groupBox2.Controls.Add(this.certificateTrustPolicyComboBox);
            this.groupBox2.Controls.Add(this.certificateTrustPolicyCaption);
            this.groupBox2.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(19, 14);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(377, 320);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Global settings";
            // 
            // returnToHomeSliderControl
            // 
            this.returnToHomeSliderControl.BackColor = System.Drawing.Color.White;
            this.returnToHomeSliderControl.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.returnToHomeSliderControl.SetSliderInverted(false);
            this.returnToHomeSliderControl.Location = new System.Drawing.Point(29, 79);
            this.returnToHomeSliderControl.Maximum = 3600D;
            this.returnToHomeSliderControl.Minimum = 1D;
            this.returnToHomeSliderControl.Name = "returnToHomeSliderControl";
            this.returnToHomeSliderControl.NumberOfDecimals = 0;
            this.returnToHomeSliderControl.ShowPercent = false;
            this.returnToHomeSliderControl.Size = new System.Drawing.Size(317, 30);
            this.returnToHomeSliderControl.TabIndex = 18;
            this.returnToHomeSliderControl.SetUnit("seconds");
            this.returnToHomeSliderControl.Value = 30D;
            this.returnToHomeSliderControl.OnValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // GlobalSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.troubleshootingGroupBox);
            this.Name = "GlobalSettingsUserControl";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(810, 351);
            this.troubleshootingGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
