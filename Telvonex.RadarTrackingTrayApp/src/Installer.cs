using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp
{
	[RunInstaller(true)]
	[SuppressMessage("ReSharper", "ClassNeverInstantiated.Global", Justification = "Installer")]
	public partial class Installer : System.Configuration.Install.Installer
	{
		public Installer()
		{
			InitializeComponent();
		}

		private void Installer_Committed(object sender, InstallEventArgs e)
		{
			// Starts the installed executable once setup is committed. The "assemblypath"
			// parameter holds the path of the assembly being installed; Mono's installutil sets no
			// Context, and there this assembly's own file is the one being installed.
			Process.Start(this.Context?.Parameters["assemblypath"] ?? this.GetType().Assembly.Location);
		}

		private void Installer_BeforeUninstall(object sender, InstallEventArgs e)
		{
			Trace.WriteLine($"{nameof(Telvonex)}.{nameof(RadarTrackingTrayApp)}.{nameof(Installer)}.{nameof(Installer_BeforeUninstall)} - BEGIN");

			// Every running tray instance is matched by executable name and killed before removal.
			// A failure is shown to the user and does not abort the uninstall.
			Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(this.Context?.Parameters["assemblypath"] ?? this.GetType().Assembly.Location));
			foreach (Process p in processes)
			{
				try
				{
					p.Kill();
					p.WaitForExit();
				}
				catch (Exception ex)
				{
					MessageBox.Show("Could not close process " + p.ProcessName + ". " + ex.Message);
				}
			}

			Trace.WriteLine($"{nameof(Telvonex)}.{nameof(RadarTrackingTrayApp)}.{nameof(Installer)}.{nameof(Installer_BeforeUninstall)} - END");
		}
	}
}
