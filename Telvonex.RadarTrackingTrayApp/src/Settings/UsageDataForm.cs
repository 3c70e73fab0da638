/*
 * A borderless dialog asking whether to share usage data, with a toggle that starts on. Its single
 * button is both the accept and cancel button and returns OK, so Enter, Escape and a click all
 * close it the same way. On closing, the toggle state is copied into UsageDataCollection for the
 * caller to read.
 */
#nullable enable
using Telvonex.RadarTrackingTrayApp.Util;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal sealed class UsageDataForm : Form
    {
        private IContainer? components;
        private PictureBox iconPictureBox;
        private Caption usageDataCaption;
        private Label label1;
        private Button button;
        private LinkLabel privacyPolicyLinkLabel;
        private Panel panel1;

        public UsageDataForm()
        {
            InitializeComponent();

            this.button.BackColor = TelvonexColors.Blue4;
            this.button.ForeColor = Color.White;
            this.button.FlatAppearance.BorderColor = TelvonexColors.Grey6;

            this.privacyPolicyLinkLabel.ForeColor = SystemColors.GrayText;
            this.privacyPolicyLinkLabel.LinkColor = TelvonexColors.Blue4;
            this.privacyPolicyLinkLabel.ActiveLinkColor = TelvonexColors.Blue5;
        }

        public bool UsageDataCollection { get; private set; }

        /// <summary>
        /// Adds the Win32 CS_DROPSHADOW class style so the borderless window still casts a shadow.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int CS_DROPSHADOW = 0x00020000;
                CreateParams CP = base.CreateParams;
                CP.ClassStyle = CP.ClassStyle | CS_DROPSHADOW;
                return CP;
            }
        }

        private void PrivacyPolicyLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => Process.Start(@"https://www.vendor.example/privacy");

        /// <summary>
        /// Runs whenever the form closes, so the property holds the toggle state once the dialog
        /// has returned.
        /// </summary>
        private void UsageDataForm_FormClosing(object sender, FormClosingEventArgs e) => UsageDataCollection = this.usageDataCaption.IsToggleOn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The form's one-pixel padding around the docked white panel leaves a dark grey edge
        /// showing as the window border.
        /// </summary>
        private void InitializeComponent()
        {
            this.iconPictureBox = new PictureBox();
            this.label1 = new Label();
            this.button = new Button();
            this.privacyPolicyLinkLabel = new LinkLabel();
            this.panel1 = new Panel();
            this.usageDataCaption = new Caption();
            ((ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // iconPictureBox
            // 
            this.iconPictureBox.Image = Properties.Resources.Logo_16x16;
            this.iconPictureBox.Location = new Point(3, 3);
            this.iconPictureBox.Name = "iconPictureBox";
            this.iconPictureBox.Size = new Size(26, 26);
            this.iconPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.iconPictureBox.TabIndex = 24;
            this.iconPictureBox.TabStop = false;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.None;
            this.label1.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(95, 134);
            this.label1.Name = "label1";
            this.label1.Size = new Size(356, 46);
            this.label1.TabIndex = 26;
            this.label1.Text = "Share anonymous usage data with Fabrikam Devices to help us improve applications and your user experience.";
            // 
            // button
            // 
            this.button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button.DialogResult = DialogResult.OK;
            this.button.FlatStyle = FlatStyle.Flat;
            this.button.Font = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.button.Location = new Point(429, 273);
            this.button.Name = "button";
            this.button.Size = new Size(101, 28);
            this.button.TabIndex = 27;
            this.button.Text = "Done";
            this.button.UseVisualStyleBackColor = true;
            // 
            // privacyPolicyLinkLabel
            // 
            this.privacyPolicyLinkLabel.Anchor = AnchorStyles.None;
            this.privacyPolicyLinkLabel.AutoSize = true;
            this.privacyPolicyLinkLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.privacyPolicyLinkLabel.Location = new Point(95, 180);
            this.privacyPolicyLinkLabel.Name = "privacyPolicyLinkLabel";
            this.privacyPolicyLinkLabel.Size = new Size(74, 13);
            this.privacyPolicyLinkLabel.TabIndex = 28;
            this.privacyPolicyLinkLabel.TabStop = true;
            this.privacyPolicyLinkLabel.Text = "Privacy policy";
            this.privacyPolicyLinkLabel.LinkClicked += this.PrivacyPolicyLinkLabel_LinkClicked;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this.button);
            this.panel1.Controls.Add(this.privacyPolicyLinkLabel);
            this.panel1.Controls.Add(this.iconPictureBox);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.usageDataCaption);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(547, 317);
            this.panel1.TabIndex = 29;
            // 
            // usageDataCaption
            // 
            this.usageDataCaption.Anchor = AnchorStyles.None;
            this.usageDataCaption.BackColor = Color.Transparent;
            this.usageDataCaption.HelpText = "";
            this.usageDataCaption.IsToggleOn = true;
            this.usageDataCaption.Location = new Point(92, 99);
            this.usageDataCaption.Name = "usageDataCaption";
            this.usageDataCaption.ShowToggleButton(true);
            this.usageDataCaption.Size = new Size(295, 32);
            this.usageDataCaption.TabIndex = 25;
            this.usageDataCaption.SetTitle("Share usage data");
            // 
            // UsageDataForm
            // 
            this.AcceptButton = this.button;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.DarkGray;
            this.CancelButton = this.button;
            this.ClientSize = new Size(549, 319);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UsageDataForm";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Share Usage Data";
            this.FormClosing += this.UsageDataForm_FormClosing;
            ((ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
