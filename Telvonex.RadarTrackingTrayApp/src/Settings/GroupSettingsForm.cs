/*
 * Dialog that edits one ControlGroup through a GroupSettingsUserControl filling the form. The
 * control's OnValueChanged event sets IsDirty, and closing the form always tells the control to
 * save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    public sealed class GroupSettingsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private GroupSettingsUserControl settingsUserControl;

        public GroupSettingsForm(ControlGroup controlGroup)
        {
            InitializeComponent();
            // Runs after InitializeComponent, so it overwrites the designer's plain title with one
            // that includes the group name.
            this.Text = "Group Settings - " + controlGroup.Name;
            IsDirty = false;
            settingsUserControl.ControlGroup = controlGroup;
        }

        /// <summary>
        /// Only ever set to true by the control's value-changed event, so callers can read it after
        /// the dialog closes.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// The save runs on every close, whether or not IsDirty is set.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            settingsUserControl.SaveSettings();
        }

        private void SettingsUserControl_ValueChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupSettingsForm));
            this.settingsUserControl = new GroupSettingsUserControl();
            this.SuspendLayout();
            // 
            // settingsUserControl
            // 
            this.settingsUserControl.BackColor = Color.White;
            this.settingsUserControl.ControlGroup = null;
            this.settingsUserControl.Dock = DockStyle.Fill;
            this.settingsUserControl.Location = new Point(0, 0);
            this.settingsUserControl.Name = "settingsUserControl";
            this.settingsUserControl.Size = new Size(452, 433);
            this.settingsUserControl.TabIndex = 0;
            this.settingsUserControl.OnValueChanged += new EventHandler(this.SettingsUserControl_ValueChanged);
            // 
            // GroupSettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(452, 433);
            this.Controls.Add(this.settingsUserControl);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GroupSettingsForm";
            this.ShowInTaskbar = false;
            this.Text = "Group Settings";
            this.FormClosing += new FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.ResumeLayout(false);
        }
    }

}
