/*
 * Wraps the global settings control in a dialog. The close button stays grey and disabled until
 * the first value change, then turns blue with a white icon. The change handler is attached on
 * load and removed on closing, and the settings are saved on every close, whatever way the form is
 * closed.
 */
using System;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Util;
using Telvonex.RadarTrackingTrayApp.Properties;

namespace Telvonex.RadarTrackingTrayApp
{
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();

            defaultButton.FlatAppearance.BorderColor = TelvonexColors.Grey6;
        }

        private void SettingsUserControl_ValueChanged(object sender, EventArgs e)
        {
            // Once the button is enabled the handler returns at once, so the icon is recolored
            // only on the first change.
            if (closeButton.Enabled)
            {
                return;
            }

            closeButton.Enabled = true;
            closeButton.BackColor = TelvonexColors.Blue4;
            closeButton.ForeColor = System.Drawing.Color.White;
            closeButton.FlatAppearance.BorderColor = TelvonexColors.Grey6;
            closeButton.Image = ImageManipulator.Colorize(Resources.Admin, System.Drawing.Color.White);
        }

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaching here keeps the handler paired with the subscription made in Load, so
            // reopening the form does not stack handlers.
            settingsUserControl.OnValueChanged -= SettingsUserControl_ValueChanged;
            settingsUserControl.SaveSettings();
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            closeButton.Enabled = false;
            closeButton.BackColor = TelvonexColors.Grey2;
            defaultButton.BackColor = TelvonexColors.Grey2;

            closeButton.FlatAppearance.BorderColor = TelvonexColors.Grey3;
            closeButton.Image = Resources.Admin;

            settingsUserControl.OnValueChanged += SettingsUserControl_ValueChanged;
        }

        private void DefaultButton_Click(object sender, EventArgs e)
        {
            settingsUserControl.ResetToDefault();
        }
    }
}
