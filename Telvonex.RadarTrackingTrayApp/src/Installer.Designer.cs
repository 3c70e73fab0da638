namespace Telvonex.RadarTrackingTrayApp
{
	partial class Installer
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.Committed += new System.Configuration.Install.InstallEventHandler(this.Installer_Committed);
			this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.Installer_BeforeUninstall);
		}
	}
}
