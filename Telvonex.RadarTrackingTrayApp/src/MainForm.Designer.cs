namespace Telvonex.RadarTrackingTrayApp
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenuStrip trayContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem startServiceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem stopServiceToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem restartServiceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.trayContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.startServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stopServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.restartServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.trayContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenuStrip = this.trayContextMenuStrip;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Visible = true;
			this.notifyIcon.BalloonTipClicked += new System.EventHandler(this.NotifyIcon_BalloonTipClicked);
			this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon_MouseDoubleClick);
			// 
			// trayContextMenuStrip
			// 
			this.trayContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.openToolStripMenuItem,
			this.toolStripSeparator1,
			this.startServiceToolStripMenuItem,
			this.stopServiceToolStripMenuItem,
			this.restartServiceToolStripMenuItem,
			this.toolStripSeparator2,
			this.settingsToolStripMenuItem,
			this.toolStripSeparator3,
			this.aboutToolStripMenuItem,
			this.closeToolStripMenuItem});
			this.trayContextMenuStrip.Name = "trayContextMenuStrip";
			this.trayContextMenuStrip.Size = new System.Drawing.Size(334, 190);
			this.trayContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.TrayContextMenuStrip_Opening);
			// 
			// openToolStripMenuItem
			// 
			this.openToolStripMenuItem.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Settings_16x16;
			this.openToolStripMenuItem.Name = "openToolStripMenuItem";
			this.openToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.openToolStripMenuItem.Text = "Open Vendorco Radar Autotracking for PTZ";
			this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(330, 6);
			// 
			// startServiceToolStripMenuItem
			// 
			this.startServiceToolStripMenuItem.Enabled = false;
			this.startServiceToolStripMenuItem.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Admin;
			this.startServiceToolStripMenuItem.Name = "startServiceToolStripMenuItem";
			this.startServiceToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.startServiceToolStripMenuItem.Text = "Start service";
			this.startServiceToolStripMenuItem.Click += new System.EventHandler(this.StartServiceToolStripMenuItem_Click);
			// 
			// stopServiceToolStripMenuItem
			// 
			this.stopServiceToolStripMenuItem.Enabled = false;
			this.stopServiceToolStripMenuItem.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Admin;
			this.stopServiceToolStripMenuItem.Name = "stopServiceToolStripMenuItem";
			this.stopServiceToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.stopServiceToolStripMenuItem.Text = "Stop service";
			this.stopServiceToolStripMenuItem.Click += new System.EventHandler(this.StopServiceToolStripMenuItem_Click);
			// 
			// restartServiceToolStripMenuItem
			// 
			this.restartServiceToolStripMenuItem.Enabled = false;
			this.restartServiceToolStripMenuItem.Image = global::Telvonex.RadarTrackingTrayApp.Properties.Resources.Admin;
			this.restartServiceToolStripMenuItem.Name = "restartServiceToolStripMenuItem";
			this.restartServiceToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.restartServiceToolStripMenuItem.Text = "Restart service";
			this.restartServiceToolStripMenuItem.Click += new System.EventHandler(this.RestartServiceToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(330, 6);
			// 
			// settingsToolStripMenuItem
			// 
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			this.settingsToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.settingsToolStripMenuItem.Text = "Settings";
			this.settingsToolStripMenuItem.Click += new System.EventHandler(this.SettingsToolStripMenuItem_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(330, 6);
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.aboutToolStripMenuItem.Text = "About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
			// 
			// closeToolStripMenuItem
			// 
			this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
			this.closeToolStripMenuItem.Size = new System.Drawing.Size(333, 24);
			this.closeToolStripMenuItem.Text = "Exit";
			this.closeToolStripMenuItem.Click += new System.EventHandler(this.CloseToolStripMenuItem_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(907, 553);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(640, 360);
			this.Name = "MainForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			this.trayContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
