namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
	public sealed partial class ConnectionPanel
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.PictureBox pictureBox;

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
			this.label = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// label
			// 
			this.label.AutoSize = true;
			this.label.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label.ForeColor = System.Drawing.SystemColors.GrayText;
			this.label.Location = new System.Drawing.Point(3, 6);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(140, 13);
			this.label.TabIndex = 0;
			this.label.Text = "Connecting...";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.FlatAppearance.BorderSize = 0;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Clear_16x16;
			this.cancelButton.Location = new System.Drawing.Point(621, 28);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(26, 26);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// pictureBox
			// 
			this.pictureBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pictureBox.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Loader;
			this.pictureBox.Location = new System.Drawing.Point(8, 24);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(32, 32);
			this.pictureBox.TabIndex = 4;
			this.pictureBox.TabStop = false;
			// 
			// ConnectionPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.label);
			this.Name = "ConnectionPanel";
			this.Size = new System.Drawing.Size(658, 66);
			this.Load += new System.EventHandler(this.ConnectionPanel_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
