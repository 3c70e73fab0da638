/*
 * Provides a settings caption row that lays out, left to right, an optional toggle, a bold title
 * and a hidden info icon. HelpText both sets the icon's tooltip and decides whether the icon is
 * shown. The title color follows the Enabled state, and the toggle's value-changed event is raised
 * as OnToggleChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    /// <summary>
    /// A settings caption row: an optional toggle, the title and an info icon whose tooltip shows
    /// HelpText. OnToggleChanged is raised only when the user clicks the toggle.
    /// </summary>
    public class Caption : UserControl
    {
        public Caption()
        {
            InitializeComponent();
        }

        public event EventHandler OnToggleChanged;

        public bool IsToggleOn
        {
            get { return toggleButton.Checked; }
            set { toggleButton.Checked = value; }
        }

        public string HelpText
        {
            // The text is read back from the tooltip, so no separate field can go out of sync with
            // it.
            get { return toolTip.GetToolTip(infoPictureBox); }
            set
            {
                toolTip.SetToolTip(infoPictureBox, value);
                // Null or empty text hides the icon, so a caption without help shows no icon.
                infoPictureBox.Visible = !string.IsNullOrEmpty(value);
            }
        }

        public void ShowToggleButton(bool show)
        {
            toggleButton.Visible = show;
        }

        public void SetTitle(string title)
        {
            titleLabel.Text = title;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // The title dims when the caption is disabled and returns to the normal color when it
            // is enabled again.
            titleLabel.ForeColor = Enabled ? TelvonexColors.Grey8 : TelvonexColors.Grey5;
        }

        private void ToggleButton_OnValueChanged(object sender, EventArgs e)
        {
            OnToggleChanged?.Invoke(this, EventArgs.Empty);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel;
        private ToggleButton toggleButton;
        private Label titleLabel;
        private PictureBox infoPictureBox;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            // The container owns the tooltip, so disposing it releases the tooltip too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            flowLayoutPanel = new FlowLayoutPanel();
            toggleButton = new ToggleButton();
            titleLabel = new Label();
            infoPictureBox = new PictureBox();
            toolTip = new ToolTip(components);
            flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)infoPictureBox).BeginInit();
            SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            flowLayoutPanel.Controls.Add(toggleButton);
            flowLayoutPanel.Controls.Add(titleLabel);
            flowLayoutPanel.Controls.Add(infoPictureBox);
            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.Name = "flowLayoutPanel";
            flowLayoutPanel.WrapContents = false;
            // 
            // toggleButton
            // 
            toggleButton.FlatAppearance.BorderSize = 0;
            toggleButton.FlatStyle = FlatStyle.Flat;
            toggleButton.Margin = new Padding(0, 4, 6, 0);
            toggleButton.Name = "toggleButton";
            toggleButton.Size = new Size(40, 24);
            toggleButton.TabIndex = 0;
            toggleButton.OnValueChanged += ToggleButton_OnValueChanged;
            // 
            // titleLabel
            // 
            titleLabel.AutoSize = true;
            titleLabel.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            titleLabel.ForeColor = TelvonexColors.Grey8;
            titleLabel.Margin = new Padding(0, 7, 3, 0);
            titleLabel.Name = "titleLabel";
            // 
            // infoPictureBox
            // 
            infoPictureBox.Image = Resources.Info_16x16;
            infoPictureBox.Margin = new Padding(3, 8, 0, 0);
            infoPictureBox.Name = "infoPictureBox";
            infoPictureBox.Size = new Size(16, 16);
            infoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            infoPictureBox.TabStop = false;
            infoPictureBox.Visible = false;
            // 
            // Caption
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(flowLayoutPanel);
            Name = "Caption";
            Size = new Size(274, 32);
            flowLayoutPanel.ResumeLayout(false);
            flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)infoPictureBox).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
