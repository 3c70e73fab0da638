namespace Telvonex.RadarTrackingTrayApp
{
    public partial class SettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        private Telvonex.RadarTrackingTrayApp.Settings.GlobalSettingsUserControl settingsUserControl;
        private System.Windows.Forms.Button defaultButton;
        private System.Windows.Forms.Button closeButton;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.defaultButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.settingsUserControl = new Telvonex.RadarTrackingTrayApp.Settings.GlobalSettingsUserControl();
            this.SuspendLayout();
            // 
            // defaultButton
            // 
            this.defaultButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.defaultButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.defaultButton.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.defaultButton.Location = new System.Drawing.Point(506, 357);
            this.defaultButton.Name = "defaultButton";
            this.defaultButton.Size = new System.Drawing.Size(82, 32);
            this.defaultButton.TabIndex = 1;
            this.defaultButton.Text = "Default";
            this.defaultButton.UseVisualStyleBackColor = true;
            this.defaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeButton.Enabled = false;
            this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.closeButton.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.closeButton.Image = Telvonex.RadarTrackingTrayApp.Properties.Resources.Admin;
            this.closeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.closeButton.Location = new System.Drawing.Point(594, 357);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(196, 32);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "  Close and Restart Service";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // settingsUserControl
            // 
            this.settingsUserControl.BackColor = System.Drawing.SystemColors.Window;
            this.settingsUserControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.settingsUserControl.Location = new System.Drawing.Point(0, 0);
            this.settingsUserControl.Name = "settingsUserControl";
            this.settingsUserControl.Padding = new System.Windows.Forms.Padding(1);
            this.settingsUserControl.Size = new System.Drawing.Size(808, 343);
            this.settingsUserControl.TabIndex = 0;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(808, 412);
            this.Controls.Add(this.defaultButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.settingsUserControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.Text = "Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            this.ResumeLayout(false);
        }
    }
}
