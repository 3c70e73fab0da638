using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Calibration
{
    public class HeightInputUserControl : UserControl
    {
        /// <summary>
        /// Converts the stored meter value for display only; the height is always kept in meters
        /// and converted back on validation.
        /// </summary>
        private const double FeetPerMeter = 3.280839895;
        private const double Max = 100.0;
        private const double Min = 0.0;

        private double heightInMeters = 0.0;
        private bool showHeightInFeet = false;
        private bool isUpdatingTextBox;

        private IContainer components = null;
        private TextBox textBox;
        private LinkLabel unitLinkLabel;

        /// <summary>Check if user has changed height from 0</summary>
        public bool IsHeightChanged { get; private set; } = false;
        /// <summary>Called when the user edits the height</summary>
        public event EventHandler OnNewHeight;

        public HeightInputUserControl()
        {
            InitializeComponent();

            unitLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            unitLinkLabel.ForeColor = SystemColors.GrayText;
            unitLinkLabel.LinkColor = TelvonexColors.Blue4;
            unitLinkLabel.ActiveLinkColor = TelvonexColors.Blue5;
        }

        public double HeightInMeters
        {
            get => heightInMeters;
            set
            {
                heightInMeters = value;
                UpdateTextBox();
            }
        }

        private void UpdateTextBox()
        {
            // Set before assigning Text, since that assignment raises TextChanged synchronously;
            // the flag keeps programmatic updates from marking the height as changed or raising
            // OnNewHeight.
            isUpdatingTextBox = true;
            double shownValue = showHeightInFeet ? heightInMeters * FeetPerMeter : heightInMeters;
            // One decimal, invariant culture, so 2.45 m shows as "2.5", and in feet 10 m shows as
            // "32.8".
            textBox.Text = Math.Round(shownValue, 1, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
            textBox.Modified = false;
            isUpdatingTextBox = false;
        }

        private bool isKeyDown;

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Highlighting runs even during programmatic updates, but those only write rounded
            // in-range values. The 0–100 range applies to the number as typed, so in feet the
            // limit is 100 ft, not 100 m.
            if (double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double val) && val >= Min && val <= Max)
            {
                textBox.BackColor = Color.Empty;
            }
            else
            {
                textBox.BackColor = Color.MistyRose;
            }

            // Only user edits past this point count as a change; IsHeightChanged is never reset to
            // false afterwards.
            if (isUpdatingTextBox)
                return;

            IsHeightChanged = true;
            OnNewHeight?.Invoke(this, EventArgs.Empty);
        }

        private void TextBox_Validating(object sender, CancelEventArgs e)
        {
            if (textBox.Modified && double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double val) && val >= Min && val <= Max)
            {
                // Setting HeightInMeters reformats the text, so valid input is normalised to one
                // decimal after leaving the box.
                HeightInMeters = showHeightInFeet ? val / FeetPerMeter : val;
            }
            else
            {
                // If value is bad or not edited, show the stored value again, reverting the bad value.
                UpdateTextBox();
            }
            // Once the text has been accepted or reverted it is in range, so the error highlight
            // is cleared.
            textBox.BackColor = Color.Empty;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Records that KeyDown reached this box, so a KeyUp whose KeyDown went to another
            // control does not move focus.
            isKeyDown = true;

            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
            {
                // Indicates that the key is handled so that it does not perform base action,
                // and so it is not sent to other controls such as Parent ctrl (not for the KeyUp event)
                e.Handled = true;

                // Suppresses the keyboard event so that it is not sent to Parent ctrl (not for the KeyUp event)
                e.SuppressKeyPress = true;
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (isKeyDown)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
                {
                    // Indicates that the key is handled so that it does not perform base action,
                    // and so it is not sent to other controls such as Parent ctrl (for the KeyUp event)
                    e.Handled = true;

                    // Suppresses the keyboard event so that it is not sent to Parent ctrl (for the KeyUp event)
                    e.SuppressKeyPress = true;

                    // Navigate to the next control after the current sender (textBox inside a custom control)
                    SelectNextControl((Control)sender, true, true, true, true);
                }
            }

            isKeyDown = false;
        }

        private void UnitLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only the display unit changes; the stored meter value is untouched and is
            // redisplayed in the new unit.
            showHeightInFeet = !showHeightInFeet;
            unitLinkLabel.Text = showHeightInFeet ? "feet" : "meter";
            UpdateTextBox();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textBox = new TextBox();
            unitLinkLabel = new LinkLabel();
            SuspendLayout();
            //
            // textBox
            //
            textBox.Location = new Point(4, 4);
            textBox.Name = "textBox";
            textBox.Size = new Size(31, 20);
            textBox.TabIndex = 0;
            textBox.TextChanged += new EventHandler(TextBox_TextChanged);
            textBox.KeyDown += new KeyEventHandler(TextBox_KeyDown);
            textBox.KeyUp += new KeyEventHandler(TextBox_KeyUp);
            textBox.Validating += new CancelEventHandler(TextBox_Validating);
            //
            // unitLinkLabel
            //
            unitLinkLabel.AutoSize = true;
            unitLinkLabel.Location = new Point(38, 7);
            unitLinkLabel.Name = "unitLinkLabel";
            unitLinkLabel.Size = new Size(33, 13);
            unitLinkLabel.TabIndex = 1;
            unitLinkLabel.TabStop = true;
            unitLinkLabel.Text = "meter";
            unitLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(UnitLinkLabel_LinkClicked);
            //
            // HeightInputUserControl
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(unitLinkLabel);
            Controls.Add(textBox);
            Name = "HeightInputUserControl";
            Size = new Size(71, 28);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
