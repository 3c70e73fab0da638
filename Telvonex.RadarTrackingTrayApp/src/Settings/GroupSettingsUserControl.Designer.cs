using Telvonex.RadarTrackingTrayApp.Controls;
using System;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal sealed partial class GroupSettingsUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Caption priorityCaption;
        private System.Windows.Forms.ComboBox priorityComboBox;

        private System.Windows.Forms.ComboBox scheduleComboBox;
        private Caption scheduleCaption;
        private Caption onlyRadarAlarmCaption;
        private System.Windows.Forms.LinkLabel editSchedulesLinkLabel;
        private IconButton refreshSchedulesButton;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.PictureBox progressPictureBox;
        private System.Windows.Forms.RadioButton normalSchedulingRadioButton;
        private System.Windows.Forms.RadioButton inverseSchedulingRadioButton;
        private System.Windows.Forms.Panel schedulingOptionsPanel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.scheduleComboBox = new System.Windows.Forms.ComboBox();
            this.scheduleCaption = new Telvonex.RadarTrackingTrayApp.Settings.Caption();
            this.onlyRadarAlarmCaption = new Telvonex.RadarTrackingTrayApp.Settings.Caption();
            this.editSchedulesLinkLabel = new System.Windows.Forms.LinkLabel();
            this.refreshSchedulesButton = new Telvonex.RadarTrackingTrayApp.Controls.IconButton();
            this.errorLabel = new System.Windows.Forms.Label();
            this.progressPictureBox = new System.Windows.Forms.PictureBox();
            this.normalSchedulingRadioButton = new System.Windows.Forms.RadioButton();
            this.inverseSchedulingRadioButton = new System.Windows.Forms.RadioButton();
            this.schedulingOptionsPanel = new System.Windows.Forms.Panel();
            this.priorityComboBox = new System.Windows.Forms.ComboBox();
            this.priorityCaption = new Telvonex.RadarTrackingTrayApp.Settings.Caption();

            ((System.ComponentModel.ISupportInitialize)this.progressPictureBox).BeginInit();
            this.schedulingOptionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // scheduleComboBox
            // 
            this.scheduleComboBox.BackColor = System.Drawing.Color.White;
            this.scheduleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.scheduleComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.scheduleComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scheduleComboBox.FormattingEnabled = true;
            this.scheduleComboBox.Location = new System.Drawing.Point(37, 113);
            this.scheduleComboBox.Name = "scheduleComboBox";
            this.scheduleComboBox.Size = new System.Drawing.Size(157, 29);
            this.scheduleComboBox.TabIndex = 11;
            // 
            // scheduleCaption
            // 
            this.scheduleCaption.BackColor = System.Drawing.Color.White;
            this.scheduleCaption.HelpText = "Select a schedule for when tracking in this group should be on. Click the link to" +
    " create and edit schedules on the radar device.";
            this.scheduleCaption.IsToggleOn = false;
            this.scheduleCaption.Location = new System.Drawing.Point(27, 75);
            this.scheduleCaption.Name = "scheduleCaption";
            this.scheduleCaption.ShowToggleButton(true);
            this.scheduleCaption.Size = new System.Drawing.Size(274, 32);
            this.scheduleCaption.TabIndex = 12;
            this.scheduleCaption.SetTitle("Tracking schedule");
            this.scheduleCaption.OnToggleChanged += Control_ValueChanged;
            // 
            // onlyRadarAlarmCaption
            // 
            this.onlyRadarAlarmCaption.BackColor = System.Drawing.Color.White;
            this.onlyRadarAlarmCaption.HelpText = "Only track objects that trigger alarms on the network radar device according to " +
    "the zone and filter settings.";
            this.onlyRadarAlarmCaption.IsToggleOn = false;
            this.onlyRadarAlarmCaption.Location = new System.Drawing.Point(27, 27);
            this.onlyRadarAlarmCaption.Name = "onlyRadarAlarmCaption";
            this.onlyRadarAlarmCaption.ShowToggleButton(true);
            this.onlyRadarAlarmCaption.Size = new System.Drawing.Size(274, 32);
            this.onlyRadarAlarmCaption.TabIndex = 13;
            this.onlyRadarAlarmCaption.SetTitle("Only track during radar alarm");
            this.onlyRadarAlarmCaption.OnToggleChanged += Control_ValueChanged;
            // 
            // editSchedulesLinkLabel
            // 
            this.editSchedulesLinkLabel.AutoSize = true;
            this.editSchedulesLinkLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editSchedulesLinkLabel.Location = new System.Drawing.Point(38, 146);
            this.editSchedulesLinkLabel.Name = "editSchedulesLinkLabel";
            this.editSchedulesLinkLabel.Size = new System.Drawing.Size(95, 19);
            this.editSchedulesLinkLabel.TabIndex = 14;
            this.editSchedulesLinkLabel.TabStop = true;
            this.editSchedulesLinkLabel.Text = "Edit schedules";
            this.editSchedulesLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EditSchedulesLinkLabel_LinkClicked);
            // 
            // refreshSchedulesButton
            // 
            this.refreshSchedulesButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Refresh_16x16;
            this.refreshSchedulesButton.Location = new System.Drawing.Point(200, 117);
            this.refreshSchedulesButton.Name = "refreshSchedulesButton";
            this.refreshSchedulesButton.Size = new System.Drawing.Size(16, 16);
            this.refreshSchedulesButton.TabIndex = 15;
            this.refreshSchedulesButton.UseVisualStyleBackColor = true;
            this.refreshSchedulesButton.Click += new System.EventHandler(this.RefreshSchedulesButton_Click);
            // 
            // errorLabel
            // 
            this.errorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.errorLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.errorLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.errorLabel.Location = new System.Drawing.Point(232, 114);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(196, 41);
            this.errorLabel.TabIndex = 16;
            this.errorLabel.Text = "Error...";
            this.errorLabel.Visible = false;
            // 
            // progressPictureBox
            // 
            this.progressPictureBox.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Loader;
            this.progressPictureBox.Location = new System.Drawing.Point(200, 117);
            this.progressPictureBox.Name = "progressPictureBox";
            this.progressPictureBox.Size = new System.Drawing.Size(16, 16);
            this.progressPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.progressPictureBox.TabIndex = 17;
            this.progressPictureBox.TabStop = false;
            this.progressPictureBox.Visible = false;
            // 
            // normalSchedulingRadioButton
            // 
            this.normalSchedulingRadioButton.AutoSize = true;
            this.normalSchedulingRadioButton.Checked = true;
            this.normalSchedulingRadioButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.normalSchedulingRadioButton.Location = new System.Drawing.Point(3, 3);
            this.normalSchedulingRadioButton.Name = "normalSchedulingRadioButton";
            this.normalSchedulingRadioButton.Size = new System.Drawing.Size(273, 23);
            this.normalSchedulingRadioButton.TabIndex = 22;
            this.normalSchedulingRadioButton.TabStop = true;
            this.normalSchedulingRadioButton.Text = "Turn ON tracking according to schedule";
            this.normalSchedulingRadioButton.UseVisualStyleBackColor = true;
            this.normalSchedulingRadioButton.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // inverseSchedulingRadioButton
            // 
            this.inverseSchedulingRadioButton.AutoSize = true;
            this.inverseSchedulingRadioButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.inverseSchedulingRadioButton.Location = new System.Drawing.Point(3, 26);
            this.inverseSchedulingRadioButton.Name = "inverseSchedulingRadioButton";
            this.inverseSchedulingRadioButton.Size = new System.Drawing.Size(277, 23);
            this.inverseSchedulingRadioButton.TabIndex = 23;
            this.inverseSchedulingRadioButton.Text = "Turn OFF tracking according to schedule";
            this.inverseSchedulingRadioButton.UseVisualStyleBackColor = true;
            this.inverseSchedulingRadioButton.CheckedChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // schedulingOptionsPanel
            // 
            this.schedulingOptionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulingOptionsPanel.Controls.Add(this.normalSchedulingRadioButton);
            this.schedulingOptionsPanel.Controls.Add(this.inverseSchedulingRadioButton);
            this.schedulingOptionsPanel.Location = new System.Drawing.Point(41, 165);
            this.schedulingOptionsPanel.Name = "schedulingOptionsPanel";
            this.schedulingOptionsPanel.Size = new System.Drawing.Size(387, 48);
            this.schedulingOptionsPanel.TabIndex = 24;
            // 
            // priorityComboBox
            // 
            this.priorityComboBox.BackColor = System.Drawing.Color.White;
            this.priorityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.priorityComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.priorityComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.priorityComboBox.FormattingEnabled = true;
            this.priorityComboBox.Items.AddRange(new object[] {
            "1 Highest",
            "2 High",
            "3 Medium",
            "4 Low",
            "5 Lowest"});
            this.priorityComboBox.Location = new System.Drawing.Point(37, 263);
            this.priorityComboBox.Name = "priorityComboBox";
            this.priorityComboBox.Size = new System.Drawing.Size(157, 29);
            this.priorityComboBox.TabIndex = 25;
            this.priorityComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // priorityCaption
            // 
            this.priorityCaption.BackColor = System.Drawing.Color.White;
            this.priorityCaption.HelpText = "If objects are detected by several groups with the same priority, the camera keep" +
    "s tracking the first object.";
            this.priorityCaption.IsToggleOn = true;
            this.priorityCaption.Location = new System.Drawing.Point(27, 225);
            this.priorityCaption.Name = "priorityCaption";
            this.priorityCaption.ShowToggleButton(false);
            this.priorityCaption.Size = new System.Drawing.Size(274, 32);
            this.priorityCaption.TabIndex = 26;
            this.priorityCaption.SetTitle("Priority");
            // 
            // GroupSettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.priorityCaption);
            this.Controls.Add(this.priorityComboBox);
            this.Controls.Add(this.schedulingOptionsPanel);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.refreshSchedulesButton);
            this.Controls.Add(this.editSchedulesLinkLabel);
            this.Controls.Add(this.onlyRadarAlarmCaption);
            this.Controls.Add(this.scheduleComboBox);
            this.Controls.Add(this.scheduleCaption);
            this.Controls.Add(this.progressPictureBox);
            this.Name = "GroupSettingsUserControl";
            this.Size = new System.Drawing.Size(448, 427);
            ((System.ComponentModel.ISupportInitialize)(this.progressPictureBox)).EndInit();
            this.schedulingOptionsPanel.ResumeLayout(false);
            this.schedulingOptionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
