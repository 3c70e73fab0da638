/*
 * Shows one tracker unit's settings in a fixed-size dialog filled by a docked
 * CameraSettingsUserControl. The constructor passes the unit and its filter-area list to the
 * control once designer setup is done. Change events from the control set IsDirty, and closing the
 * form saves through the control, so IsDirty can still be read after the dialog closes.
 */
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Tracking;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// Dialog for one tracker unit's settings. IsDirty becomes true once the control raises
    /// OnValueChanged and is never reset.
    /// </summary>
    public sealed class CameraSettingsForm : Form
    {
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CameraSettingsUserControl settingsUserControl;

        public CameraSettingsForm(TrackerUnit trackerUnit, IList<FilterArea> filterAreaList)
        {
            IsDirty = false;
            InitializeComponent();
            // A null trackerUnit throws here, before the control receives any data.
            this.Text = "Camera Settings - " + trackerUnit.Name;
            // Set after InitializeComponent, which assigns null to both Camera and FilterAreaList.
            settingsUserControl.Camera = trackerUnit;
            settingsUserControl.FilterAreaList = filterAreaList;
        }

        public bool IsDirty { get; private set; }

        /// <summary>
        /// Settings are saved on every close, whatever IsDirty says.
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
            // Base disposal also disposes child controls, including settingsUserControl.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraSettingsForm));
            this.settingsUserControl = new CameraSettingsUserControl();
            this.SuspendLayout();
            // 
            // settingsUserControl
            // 
            this.settingsUserControl.BackColor = Color.White;
            this.settingsUserControl.Camera = null;
            this.settingsUserControl.Dock = DockStyle.Fill;
            this.settingsUserControl.FilterAreaList = null;
            this.settingsUserControl.Location = new Point(0, 0);
            this.settingsUserControl.Name = "settingsUserControl";
            this.settingsUserControl.Size = new Size(452, 592);
            this.settingsUserControl.TabIndex = 0;
            this.settingsUserControl.OnValueChanged += new EventHandler(this.SettingsUserControl_ValueChanged);
            // 
            // CameraSettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(452, 592);
            this.Controls.Add(this.settingsUserControl);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraSettingsForm";
            this.ShowInTaskbar = false;
            this.Text = "Camera Settings";
            this.FormClosing += new FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
