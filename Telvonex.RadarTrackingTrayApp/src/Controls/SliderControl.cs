/*
 * Edits a number between Minimum and Maximum through a FlatSlider, a text box and a unit label
 * kept in step. The slider holds a 0..1 fraction mapped linearly onto the range, and the text box
 * shows the value, times 100 when ShowPercent is set. Each side's handler updates the other while
 * isUpdatingSlider or isUpdatingTextbox is set, so the echoed change returns early and
 * OnValueChanged is raised once per user edit. Assigning Value raises nothing. A Value set before
 * Minimum or Maximum changes keeps its fraction, not its number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    public class SliderControl : UserControl
    {
        public SliderControl()
        {
            NumberOfDecimals = 0;
            Minimum = 0f;
            Maximum = 1;
            ShowPercent = false;
            InitializeComponent();
        }

        public event EventHandler OnValueChanged;

        public double Maximum { get; set; }
        public double Minimum { get; set; }
        public int NumberOfDecimals { get; set; }
        public bool ShowPercent { get; set; }

        public double Value
        {
            // Maps the fraction back onto the range and rounds it. With ShowPercent it keeps two
            // extra digits, so the text box can show NumberOfDecimals digits of the percent. For
            // example, Minimum 0, Maximum 10, fraction 0.37 and no decimals give 4.
            get { return Math.Round(slider.Value * (Maximum - Minimum) + Minimum, NumberOfDecimals + (ShowPercent ? 2 : 0)); }
            set
            {
                UpdateTextBox(value);
                UpdateSlider(value);
            }
        }

        public void SetUnit(string unit)
        {
            unitLabel.Text = unit;
        }
        public void SetSliderInverted(bool isInverted)
        {
            slider.SetSliderInverted(isInverted);
        }
        private void UpdateSlider(double value)
        {
            isUpdatingSlider = true;
            slider.Value = CalculateNormalizedValue(value);
            isUpdatingSlider = false;
        }
        private void UpdateTextBox(double value)
        {
            isUpdatingTextbox = true;

            if (ShowPercent)
            {
                value *= 100.0;
            }

            // Formats with the invariant culture, matching the parsing in the handlers below, so
            // the decimal separator is a dot.
            textBox.Text = Math.Round(value, NumberOfDecimals, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture);
            isUpdatingTextbox = false;
        }

        private double CalculateNormalizedValue(double value)
        {
            // Minimum 10, Maximum 30 and value 15 give 0.25. Values outside the range give
            // fractions below 0 or above 1, which FlatSlider clamps.
            return (value - Minimum) / (Maximum - Minimum);
        }

        #region Event handlers
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (isUpdatingTextbox)
            {
                return;
            }
            if (double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                if (ShowPercent)
                {
                    value /= 100.0;
                }

                // While typing, out-of-range text is only shown in pink, and the slider still
                // moves to its clamped end. Text that does not parse leaves the slider where it is
                // but still raises OnValueChanged below.
                if (value > Maximum || value < Minimum)
                {
                    textBox.BackColor = System.Drawing.Color.MistyRose;
                }
                else
                {
                    textBox.BackColor = System.Drawing.Color.Empty;
                }
                UpdateSlider(value);
            }
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }
        private void Slider_ValueChanged(object sender, EventArgs e)
        {
            if (isUpdatingSlider)
            {
                return;
            }

            // Rewrites the text from the rounded Value rather than from the raw fraction.
            UpdateTextBox(Value);
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TextBox_Validating(object sender, CancelEventArgs e)
        {
            if (double.TryParse(textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                if (ShowPercent)
                {
                    value /= 100.0;
                }

                // On leaving the box, the parsed value is committed and the text is rewritten from
                // Value. Out-of-range input therefore snaps to the clamped, rounded number, and
                // text that does not parse reverts to the current value.
                UpdateSlider(value);
                UpdateTextBox(Value);
            }
            else
            {
                UpdateTextBox(Value);
            }
            textBox.BackColor = System.Drawing.Color.Empty;
        }

        private void SliderControl_BackColorChanged(object sender, EventArgs e)
        {
            slider.BackColor = BackColor;
        }

        private void SliderControl_ForeColorChanged(object sender, EventArgs e)
        {
            textBox.ForeColor = ForeColor;
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            isKeyDown = true;
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
            {
                // Remove "ding" sound when pressing "return/enter"
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyUp acts only when the matching KeyDown reached this box, so a key pressed
            // elsewhere and released after focus arrived here is ignored. Enter and Escape both
            // move focus to the next control, which runs Validating and commits the text.
            if (isKeyDown) // if the keydown event occurred in the text box
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
                {
                    // Remove "ding" sound when pressing "return/enter"
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    this.SelectNextControl((Control)sender, true, true, true, true);
                }
            }
            isKeyDown = false;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.unitLabel = new System.Windows.Forms.Label();
            this.textBox = new System.Windows.Forms.TextBox();
            this.slider = new FlatSlider();
            this.SuspendLayout();
            // 
            // unitLabel
            // 
            this.unitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.unitLabel.Location = new System.Drawing.Point(250, 5);
            this.unitLabel.Name = "unitLabel";
            this.unitLabel.Size = new System.Drawing.Size(48, 13);
            this.unitLabel.TabIndex = 6;
            this.unitLabel.Text = "unit";
            // 
            // textBox
            // 
            this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox.Location = new System.Drawing.Point(209, 1);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(35, 20);
            this.textBox.TabIndex = 5;
            this.textBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyDown);
            this.textBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyUp);
            this.textBox.Validating += new System.ComponentModel.CancelEventHandler(this.TextBox_Validating);
            // 
            // slider
            // 
            this.slider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.slider.BackColor = System.Drawing.Color.White;
            this.slider.SetSliderInverted(false);
            this.slider.Location = new System.Drawing.Point(0, 3);
            this.slider.Name = "slider";
            this.slider.Size = new System.Drawing.Size(203, 17);
            this.slider.TabIndex = 4;
            this.slider.Value = 0.5D;
            this.slider.OnValueChanged += new System.EventHandler(this.Slider_ValueChanged);
            // 
            // SliderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.unitLabel);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.slider);
            this.Name = "SliderControl";
            this.Size = new System.Drawing.Size(301, 23);
            this.BackColorChanged += new System.EventHandler(this.SliderControl_BackColorChanged);
            this.ForeColorChanged += new System.EventHandler(this.SliderControl_ForeColorChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Fields
        private bool isUpdatingSlider = false;
        private bool isUpdatingTextbox = false;
        private bool isKeyDown = false;
        private IContainer components;
        private Label unitLabel;
        private TextBox textBox;
        private FlatSlider slider;
        #endregion
    }
}
