using System.Drawing;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    partial class SettingsUserControl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsUserControl));
            this.objectTypeFilterComboBox = new System.Windows.Forms.ComboBox();
            this.videoQualityComboBox = new System.Windows.Forms.ComboBox();
            this.certificateTrustPolicyComboBox = new System.Windows.Forms.ComboBox();
            this.certificateTrustPolicyCaption = new Telvonex.RadarTrackingTrayApp.Controls.Caption();
            this.objectTypeFilterCaption = new Telvonex.RadarTrackingTrayApp.Controls.Caption();
            this.videoQualityCaption = new Telvonex.RadarTrackingTrayApp.Controls.Caption();
            this.minViewSizeCaption = new Telvonex.RadarTrackingTrayApp.Controls.Caption();
            this.minViewSizeSlider = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.returnToHomeCaption = new Telvonex.RadarTrackingTrayApp.Controls.Caption();
            this.returnToHomeSliderControl = new Telvonex.RadarTrackingTrayApp.Controls.SliderControl();
            this.SuspendLayout();
            // 
            // objectTypeFilterComboBox
            // 
            this.objectTypeFilterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.objectTypeFilterComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.objectTypeFilterComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.objectTypeFilterComboBox.FormattingEnabled = true;
            this.objectTypeFilterComboBox.Location = new System.Drawing.Point(27, 289);
            this.objectTypeFilterComboBox.Name = "objectTypeFilterComboBox";
            this.objectTypeFilterComboBox.Size = new System.Drawing.Size(137, 25);
            this.objectTypeFilterComboBox.TabIndex = 3;
            this.objectTypeFilterComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // videoQualityComboBox
            // 
            this.videoQualityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.videoQualityComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.videoQualityComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.videoQualityComboBox.FormattingEnabled = true;
            this.videoQualityComboBox.Location = new System.Drawing.Point(27, 214);
            this.videoQualityComboBox.Name = "videoQualityComboBox";
            this.videoQualityComboBox.Size = new System.Drawing.Size(137, 25);
            this.videoQualityComboBox.TabIndex = 2;
            this.videoQualityComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // certificateTrustPolicyComboBox
            // 
            this.certificateTrustPolicyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.certificateTrustPolicyComboBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.certificateTrustPolicyComboBox.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.certificateTrustPolicyComboBox.FormattingEnabled = true;
            this.certificateTrustPolicyComboBox.Location = new System.Drawing.Point(27, 366);
            this.certificateTrustPolicyComboBox.Name = "certificateTrustPolicyComboBox";
            this.certificateTrustPolicyComboBox.Size = new System.Drawing.Size(215, 25);
            this.certificateTrustPolicyComboBox.TabIndex = 12;
            this.certificateTrustPolicyComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // certificateTrustPolicyCaption
            // 
            this.certificateTrustPolicyCaption.BackColor = System.Drawing.Color.Transparent;
            this.certificateTrustPolicyCaption.HelpText = resources.GetString("certificateTrustPolicyCaption.HelpText");
            this.certificateTrustPolicyCaption.Location = new System.Drawing.Point(27, 336);
            this.certificateTrustPolicyCaption.Name = "certificateTrustPolicyCaption";
            this.certificateTrustPolicyCaption.Size = new System.Drawing.Size(274, 20);
            this.certificateTrustPolicyCaption.TabIndex = 13;
            this.certificateTrustPolicyCaption.TabStop = false;
            this.certificateTrustPolicyCaption.Title = "HTTPS Certificate Trust Policy";
            // 
            // objectTypeFilterCaption
            // 
            this.objectTypeFilterCaption.BackColor = System.Drawing.Color.Transparent;
            this.objectTypeFilterCaption.HelpText = "Change this to only track a specific class of objects.";
            this.objectTypeFilterCaption.Location = new System.Drawing.Point(27, 260);
            this.objectTypeFilterCaption.Name = "objectTypeFilterCaption";
            this.objectTypeFilterCaption.Size = new System.Drawing.Size(274, 20);
            this.objectTypeFilterCaption.TabIndex = 11;
            this.objectTypeFilterCaption.TabStop = false;
            this.objectTypeFilterCaption.Title = "Object Type Filter";
            // 
            // videoQualityCaption
            // 
            this.videoQualityCaption.BackColor = System.Drawing.Color.Transparent;
            this.videoQualityCaption.HelpText = "Video quality level to use during configuration. Use a lower profile on slow netw" +
    "orks.";
            this.videoQualityCaption.Location = new System.Drawing.Point(27, 185);
            this.videoQualityCaption.Name = "videoQualityCaption";
            this.videoQualityCaption.Size = new System.Drawing.Size(274, 20);
            this.videoQualityCaption.TabIndex = 10;
            this.videoQualityCaption.TabStop = false;
            this.videoQualityCaption.Title = "Video Quality";
            // 
            // minViewSizeCaption
            // 
            this.minViewSizeCaption.BackColor = System.Drawing.Color.Transparent;
            this.minViewSizeCaption.HelpText = "Determines the maximum zoom level. This value reflects the number of meters shown" +
    " when the camera is tracking a single object.";
            this.minViewSizeCaption.Location = new System.Drawing.Point(27, 110);
            this.minViewSizeCaption.Name = "minViewSizeCaption";
            this.minViewSizeCaption.Size = new System.Drawing.Size(274, 20);
            this.minViewSizeCaption.TabIndex = 8;
            this.minViewSizeCaption.TabStop = false;
            this.minViewSizeCaption.Title = "Zoom Level";
            // 
            // minViewSizeSlider
            // 
            this.minViewSizeSlider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.minViewSizeSlider.BackColor = System.Drawing.Color.White;
            this.minViewSizeSlider.IsSliderInverted = true;
            this.minViewSizeSlider.Location = new System.Drawing.Point(27, 140);
            this.minViewSizeSlider.Maximum = 20D;
            this.minViewSizeSlider.Minimum = 4D;
            this.minViewSizeSlider.Name = "minViewSizeSlider";
            this.minViewSizeSlider.NumberOfDecimals = 0;
            this.minViewSizeSlider.Size = new System.Drawing.Size(391, 22);
            this.minViewSizeSlider.TabIndex = 1;
            this.minViewSizeSlider.Unit = "meters";
            this.minViewSizeSlider.Value = 11.111111111111112D;
            this.minViewSizeSlider.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // returnToHomeCaption
            // 
            this.returnToHomeCaption.BackColor = System.Drawing.Color.Transparent;
            this.returnToHomeCaption.HelpText = "Time of inactivity before the tracker commands the PTZ camera to its home position" +
    ". ";
            this.returnToHomeCaption.Location = new System.Drawing.Point(27, 35);
            this.returnToHomeCaption.Name = "returnToHomeCaption";
            this.returnToHomeCaption.Size = new System.Drawing.Size(274, 20);
            this.returnToHomeCaption.TabIndex = 6;
            this.returnToHomeCaption.TabStop = false;
            this.returnToHomeCaption.Title = "Return to Home Delay";
            // 
            // returnToHomeSliderControl
            // 
            this.returnToHomeSliderControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.returnToHomeSliderControl.BackColor = System.Drawing.Color.White;
            this.returnToHomeSliderControl.IsSliderInverted = false;
            this.returnToHomeSliderControl.Location = new System.Drawing.Point(27, 65);
            this.returnToHomeSliderControl.Maximum = 3600D;
            this.returnToHomeSliderControl.Minimum = 1D;
            this.returnToHomeSliderControl.Name = "returnToHomeSliderControl";
            this.returnToHomeSliderControl.NumberOfDecimals = 0;
            this.returnToHomeSliderControl.Size = new System.Drawing.Size(391, 22);
            this.returnToHomeSliderControl.TabIndex = 0;
            this.returnToHomeSliderControl.Unit = "seconds";
            this.returnToHomeSliderControl.Value = 10D;
            this.returnToHomeSliderControl.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // SettingsUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.certificateTrustPolicyComboBox);
            this.Controls.Add(this.certificateTrustPolicyCaption);
            this.Controls.Add(this.videoQualityComboBox);
            this.Controls.Add(this.objectTypeFilterComboBox);
            this.Controls.Add(this.objectTypeFilterCaption);
            this.Controls.Add(this.videoQualityCaption);
            this.Controls.Add(this.minViewSizeCaption);
            this.Controls.Add(this.minViewSizeSlider);
            this.Controls.Add(this.returnToHomeCaption);
            this.Controls.Add(this.returnToHomeSliderControl);
            this.Name = "SettingsUserControl";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(448, 427);
            this.Load += new System.EventHandler(this.SettingsUserControl_Load);
            this.BackColorChanged += new System.EventHandler(this.SettingsUserControl_BackColorChanged);
            this.ForeColorChanged += new System.EventHandler(this.SettingsUserControl_ForeColorChanged);
            this.ResumeLayout(false);

        }


        #endregion

        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl returnToHomeSliderControl;
        private Telvonex.RadarTrackingTrayApp.Controls.Caption returnToHomeCaption;
        private Telvonex.RadarTrackingTrayApp.Controls.Caption minViewSizeCaption;
        private Telvonex.RadarTrackingTrayApp.Controls.SliderControl minViewSizeSlider;
        private Telvonex.RadarTrackingTrayApp.Controls.Caption videoQualityCaption;
        private Telvonex.RadarTrackingTrayApp.Controls.Caption objectTypeFilterCaption;
        private System.Windows.Forms.ComboBox objectTypeFilterComboBox;
        private System.Windows.Forms.ComboBox videoQualityComboBox;
        private System.Windows.Forms.ComboBox certificateTrustPolicyComboBox;
        private Telvonex.RadarTrackingTrayApp.Controls.Caption certificateTrustPolicyCaption;
    }
}
