/*
 * Hosts the settings panel for one group: LoadSettings copies a ControlGroup's values into the
 * controls, and SaveSettings writes them back. Schedules are fetched asynchronously from the
 * group's first radar, and the selection is matched again by Id after each reload. A separate
 * check compares the PC and radar clocks and posts a warning to the same error label. Every user
 * edit goes through Control_ValueChanged, which raises the base value-changed event and recomputes
 * which controls are enabled. isRefreshingSchedules is shared between the loader and
 * UpdateEnableStates, so the schedule list stays disabled while a load is running.
 */
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Radar;
using Telvonex.RadarTracker.Radar.Schedules;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Util;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal sealed partial class GroupSettingsUserControl : BaseSettingsUserControlImpl
    {
        /// <summary>
        /// True only while SetupSchedulesAsync is waiting on the radar; UpdateEnableStates reads it
        /// to keep the schedule list disabled.
        /// </summary>
        private bool isRefreshingSchedules = false;

        public GroupSettingsUserControl()
        {
            InitializeComponent();

            // These colors are set after InitializeComponent, so they replace the designer values;
            // the error label, for example, is gray in the designer and becomes red here.
            editSchedulesLinkLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            editSchedulesLinkLabel.LinkColor = TelvonexColors.Blue4;
            editSchedulesLinkLabel.ActiveLinkColor = TelvonexColors.Blue5;

            errorLabel.ForeColor = TelvonexColors.Red;
        }

        public ControlGroup ControlGroup { get; set; }

        public override void LoadSettings()
        {
            // With no group assigned, the controls keep their designer defaults.
            if (ControlGroup != null)
            {
                Init();
            }
        }

        public override void SaveSettings()
        {
            // The toggle and the chosen schedule are stored separately, so switching scheduling
            // off keeps the last chosen schedule.
            ControlGroup.UseSchedule = scheduleCaption.IsToggleOn;

            // When nothing is selected, because no schedules loaded or the load failed, the
            // group's existing schedule is left unchanged.
            if (scheduleComboBox.SelectedItem != null)
            {
                ControlGroup.Schedule = (Schedule)scheduleComboBox.SelectedItem;
            }

            ControlGroup.InverseSchedule = inverseSchedulingRadioButton.Checked;
            ControlGroup.OnlyTrackOnAlarm = onlyRadarAlarmCaption.IsToggleOn;
            // Item indexes start at 0 and priorities start at 1, so selecting "3 Medium" at index
            // 2 stores priority 3.
            ControlGroup.Priority = priorityComboBox.SelectedIndex + 1;
            Log.Debug($"Priority for group {ControlGroup.Name} set to {ControlGroup.Priority}");
        }

        private void Init()
        {
            scheduleCaption.IsToggleOn = ControlGroup.UseSchedule;
            // The load is started without awaiting it, so the rest of Init runs while schedules
            // are still loading.
            SetupSchedulesAsync().Track(TrackerFactory.Instance, "Setup Schedules");

            // Only the inverse case needs setting, because the designer already checks the normal
            // radio button.
            if (ControlGroup.InverseSchedule)
            {
                inverseSchedulingRadioButton.Checked = true;
            }

            // The clock comparison starts here only when scheduling is already on; switching it on
            // later starts it from Control_ValueChanged.
            if (ControlGroup.UseSchedule)
            {
                CheckClockSyncAsync().Track(TrackerFactory.Instance, "Clock Sync Check Failed");
            }

            onlyRadarAlarmCaption.IsToggleOn = ControlGroup.OnlyTrackOnAlarm;
            // This reverses the mapping in SaveSettings: priority 3 selects index 2, "3 Medium".
            priorityComboBox.SelectedIndex = ControlGroup.Priority - 1;

            UpdateEnableStates();
        }

        private async Task SetupSchedulesAsync()
        {
            // Clears any earlier message, including a clock warning, before a new load.
            ShowScheduleErrorMessage(string.Empty);

            var radar = ControlGroup.RadarList.FirstOrDefault();
            if (radar != null)
            {
                isRefreshingSchedules = true;
                scheduleComboBox.Enabled = false;
                refreshSchedulesButton.Visible = false;
                progressPictureBox.Visible = true;

                // On a refresh the current selection is kept; on the first load the group's saved
                // schedule is used.
                Schedule selectedSchedule = scheduleComboBox.SelectedItem != null ? scheduleComboBox.SelectedItem as Schedule : ControlGroup.Schedule;

                try
                {
                    IScheduleService scheduleService = new ScheduleService();
                    // ConfigureAwait(true) resumes on the UI thread, which the control updates
                    // below require.
                    var schedules = await scheduleService.LoadSchedulesAsync(radar.Device).ConfigureAwait(true);

                    scheduleComboBox.Items.Clear();
                    scheduleComboBox.Items.AddRange(schedules.ToArray());
                    // The handler is detached while the list is refilled, so reselecting a
                    // schedule is not reported as a user change.
                    scheduleComboBox.SelectedIndexChanged -= Control_ValueChanged;

                    if (selectedSchedule != null)
                    {
                        // The match is by Id because the loaded schedules are new objects; if no
                        // Id matches, Find returns null and nothing is selected.
                        scheduleComboBox.SelectedItem = schedules.Find(s => s.Id == selectedSchedule.Id);
                    }
                    else if (scheduleComboBox.Items.Count > 0)
                    {
                        // With no earlier schedule, the first loaded one becomes the default.
                        scheduleComboBox.SelectedIndex = 0;
                    }

                    scheduleComboBox.SelectedIndexChanged += Control_ValueChanged;
                }
                catch (ConnectionException ex)
                {
                    // Only connection failures are shown in the panel; other exceptions propagate
                    // to the Track call.
                    ShowScheduleErrorMessage($"Could not load schedules from {radar.Name}. {ex.Message}");
                }

                // The spinner and the refresh button occupy the same spot, so they are swapped
                // back here whether or not the load succeeded.
                progressPictureBox.Visible = false;
                refreshSchedulesButton.Visible = true;
                isRefreshingSchedules = false;
            }

            // This also runs when the group has no radar, so the enable states still reflect the
            // empty list.
            UpdateEnableStates();
        }

        private async Task CheckClockSyncAsync()
        {
            try
            {
                IScheduleService scheduleService = new ScheduleService();
                var radar = ControlGroup.RadarList.FirstOrDefault();
                if (radar != null)
                {
                    // One minute is passed as the allowed difference between the two clocks.
                    var isInSync = await scheduleService.IsClockSyncAsync(radar.Device, TimeSpan.FromMinutes(1)).ConfigureAwait(true);
                    if (!isInSync)
                    {
                        ShowScheduleErrorMessage("Warning! The PC and Radar clocks are not synchronized, or use different time zone settings.");
                    }
                }
            }
            catch (ConnectionException)
            {
                // A connection failure is only logged; no message appears in the panel.
                Log.Warn("Connection problem when trying to check clock sync");
            }
        }

        private void UpdateEnableStates()
        {
            // The list is usable only when scheduling is on, schedules exist and no load is
            // running; the edit link follows the list.
            scheduleComboBox.Enabled = scheduleCaption.IsToggleOn && scheduleComboBox.Items.Count > 0 && !isRefreshingSchedules;
            // The normal/inverse choice depends only on the toggle, not on whether schedules
            // loaded.
            schedulingOptionsPanel.Enabled = scheduleCaption.IsToggleOn;
            editSchedulesLinkLabel.Enabled = scheduleComboBox.Enabled;
        }

        private void ShowScheduleErrorMessage(string message)
        {
            // A null or empty message hides the label, which is how callers clear it.
            if (string.IsNullOrEmpty(message))
            {
                errorLabel.Text = string.Empty;
                errorLabel.Visible = false;
            }
            else
            {
                errorLabel.Text = message;
                errorLabel.Visible = true;
            }
        }

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            FireOnValueChanged();
            UpdateEnableStates();

            // The clock check repeats only when the schedule toggle itself is switched on, not
            // after other edits.
            if (sender == scheduleCaption && scheduleCaption.IsToggleOn)
            {
                CheckClockSyncAsync().Track(TrackerFactory.Instance, "Clock Sync Check Failed");
            }
        }

        private void EditSchedulesLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The group's first radar is used, the same one schedules are loaded from.
            Uri schedulesWebPage = new TrackerUnitService().GetSchedulesPageUrl(ControlGroup.RadarList.First());
            // The page's absolute URI is passed to Process.Start so the system opens it with its
            // default handler.
            Process.Start(schedulesWebPage.AbsoluteUri);
        }

        private void RefreshSchedulesButton_Click(object sender, EventArgs e)
        {
            SetupSchedulesAsync().Track(TrackerFactory.Instance, "Setup Schedules");
        }
    }
}
