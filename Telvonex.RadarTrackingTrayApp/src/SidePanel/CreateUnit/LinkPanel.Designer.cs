namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
	public sealed partial class LinkPanel
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.LinkLabel linkLabel;
		private System.Windows.Forms.Button button;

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
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.linkLabel.Location = new System.Drawing.Point(53, 11);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(105, 17);
			this.linkLabel.TabIndex = 1;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "Add new device";
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
			// 
			// button
			// 
			this.button.FlatAppearance.BorderSize = 0;
			this.button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Add_16x16;
			this.button.Location = new System.Drawing.Point(9, 3);
			this.button.Name = "button";
			this.button.Size = new System.Drawing.Size(33, 33);
			this.button.TabIndex = 0;
			this.button.UseVisualStyleBackColor = true;
			this.button.Click += new System.EventHandler(this.Button_Click);
			// 
			// LinkPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.button);
			this.Controls.Add(this.linkLabel);
			this.Name = "LinkPanel";
			this.Size = new System.Drawing.Size(583, 42);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
