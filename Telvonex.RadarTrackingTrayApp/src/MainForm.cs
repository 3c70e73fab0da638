/*
 * Keeps a single tray instance that watches a Windows service and shows its configuration window
 * on demand. The constructor makes sure no other instance is running, then starts a timer; each
 * tick checks whether the service is installed and running and keeps a client connection to it.
 * Connection and control-group events arrive on other threads and are passed to the UI thread,
 * where SetServerState turns them into the tray icon, tooltip and balloon. Service start, stop and
 * restart run in an elevated process; when it exits, the connection is rebuilt. Hiding the window
 * disposes the configuration control and closes the connection, and showing it builds both again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;
using Telvonex.ApplicationTracking;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTrackingTrayApp.About;
using Telvonex.RadarTrackingTrayApp.ConfigurationUI;
using Telvonex.RadarTrackingTrayApp.Persistence;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Settings;
using Telvonex.RadarTrackingTrayApp.Util;
using Timer = System.Windows.Forms.Timer;

namespace Telvonex.RadarTrackingTrayApp
{
	public sealed partial class MainForm : Form
	{
		/// <summary>
		/// Created with initial ownership. The constructor's zero-timeout WaitOne returns false at
		/// once when another process already holds the mutex.
		/// </summary>
		private static readonly Mutex AppMutex = new Mutex(true, "{32A50DDE-8C0D-4331-929B-F5D3590845C3}");

		/// <summary>
		/// Mono's named mutexes are not shared between processes. There a lock on a file named after
		/// the mutex keeps the single instance; the lock ends with the process.
		/// </summary>
		private static FileStream instanceLockFile;

		/// <summary>
		/// Latest status reported for each control group id. It decides between Running and
		/// RunningWithErrors, and is cleared whenever the connection closes or drops.
		/// </summary>
		private readonly IDictionary<Guid, ControlGroupStatus> controlGroupStatusDictionary;
		private readonly ServiceManager radarTrackingService;
		private readonly Timer serviceConnectionMonitorTimer;
		private readonly AboutBox aboutBox = new AboutBox(false);
		private readonly SettingsForm settingsForm = new SettingsForm();
		private IClientCommunication clientCommunication;
		/// <summary>
		/// Stays false until a tray action asks for the window; until then SetVisibleCore keeps the
		/// form hidden.
		/// </summary>
		private bool allowVisible;
		/// <summary>
		/// Set only by the Exit menu item, so that MainForm_FormClosing lets a user close go
		/// through instead of hiding the window.
		/// </summary>
		private bool allowClose;
		private ServerState lastServerState;
		private bool hasShownInitialRunningState;
		/// <summary>
		/// Starts at DateTime.MinValue, so the first RunningWithErrors state always passes the
		/// one-hour check in SetServerState.
		/// </summary>
		private DateTime lastShownErrorTime;
		/// <summary>
		/// Text of the last balloon request, or empty; used to skip repeating a balloon and to know
		/// when one must be hidden.
		/// </summary>
		private string lastBalloonTipText;
		private ConfigurationUserControl configurationUserControl;

		public MainForm()
		{
			// LockInstanceFile runs only after the mutex has been taken, because of the
			// short-circuit. If either check fails, the process exits before any service or UI
			// object is created.
			if (!AppMutex.WaitOne(TimeSpan.Zero, true) || !LockInstanceFile())
			{
				MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Resources.ApplicationAlreadyRunning, Resources.ProductName),
								Resources.ProductName);
				Environment.Exit(0);
			}

			this.radarTrackingService = new ServiceManager(Program.ServiceName);

			this.InitializeComponent();

			this.Text = Resources.ProductName;
			this.notifyIcon.Text = Resources.ProductName;

			this.controlGroupStatusDictionary = new Dictionary<Guid, ControlGroupStatus>();

			this.serviceConnectionMonitorTimer = new Timer();
			// One millisecond makes the first check run almost at once; the tick handler then
			// raises the interval to 20 seconds.
			this.serviceConnectionMonitorTimer.Interval = 1;
			this.serviceConnectionMonitorTimer.Tick += this.ServiceConnectionMonitorTimer_Tick;
			this.serviceConnectionMonitorTimer.Start();
			// Mono's NotifyIcon finalizer hangs once the display connection is closed, so the icon is
			// hidden on every way out.
			Application.ApplicationExit += (sender, e) => this.notifyIcon.Visible = false;
		}

		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure the base form is disposed even if one of the owned
			// objects throws while being disposed.
			try
			{
				if (disposing)
				{
					this.clientCommunication?.Dispose();
					this.radarTrackingService?.Dispose();
					this.components?.Dispose();
					this.aboutBox?.Dispose();
					this.settingsForm?.Dispose();
					this.configurationUserControl?.Dispose();
					this.serviceConnectionMonitorTimer?.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		protected override void SetVisibleCore(bool value)
		{
			// Any show request made before allowVisible is set is turned into a hide. The handle
			// is still created so that BeginInvoke and InvokeRequired work for events coming from
			// other threads while the form stays hidden.
			if (value && !this.allowVisible)
			{
				value = false;
				if (!this.IsHandleCreated)
				{
					this.CreateHandle();
				}
			}

			base.SetVisibleCore(value);

			if (!value)
			{
				// Hiding releases the configuration control and its service connection, so a
				// hidden window holds no connection; the handlers are removed before Dispose so
				// the disposed control can raise no more events here.
				this.Controls.Clear();
				if (this.configurationUserControl != null)
				{
					this.CloseCommunication();
					this.configurationUserControl.OnOpenSettings -= this.ConfigurationUserControl_OnOpenSettings;
					this.configurationUserControl.OnOpenHelp -= this.ConfigurationUserControl_OnOpenHelp;
					this.configurationUserControl.OnGroupChanged -= this.ConfigurationUserControl_OnGroupChanged;
					this.configurationUserControl.OnNeedUserSpace -= this.ConfigurationUserControl_OnNeedUserSpace;
					this.configurationUserControl.Dispose();
					this.configurationUserControl = null;
				}
			}
			else
			{
				if (this.configurationUserControl == null)
				{
					// Runs first so the new control can be handed the current client. Inside
					// InitServiceControl the control is still null, which makes the next line the
					// only place the client gets passed to it.
					this.InitServiceControl();

					this.configurationUserControl = new ConfigurationUserControl();
					this.configurationUserControl.UpdateClientCommunication(this.clientCommunication);

					this.configurationUserControl.OnOpenSettings += this.ConfigurationUserControl_OnOpenSettings;
					this.configurationUserControl.OnOpenHelp += this.ConfigurationUserControl_OnOpenHelp;
					this.configurationUserControl.OnGroupChanged += this.ConfigurationUserControl_OnGroupChanged;
					this.configurationUserControl.OnNeedUserSpace += this.ConfigurationUserControl_OnNeedUserSpace;

					this.configurationUserControl.Dock = DockStyle.Fill;
					this.Controls.Add(this.configurationUserControl);

					this.RefreshServerStates();

					// Queued so the usage dialog opens after the window has finished showing, with
					// the window as its owner.
					this.BeginInvoke(new Action(this.ShowUsageDataDialog));
				}
			}
		}

		private static bool LockInstanceFile()
		{
			// Off Unix the named mutex is enough, so no lock file is used.
			if (Environment.OSVersion.Platform != PlatformID.Unix)
			{
				return true;
			}

			// FileShare.ReadWrite lets a second instance open the same file; its lock on byte 0
			// then throws IOException and the method returns false. The stream stays in a static
			// field so the lock lasts as long as the process.
			instanceLockFile = new FileStream(Path.Combine(Path.GetTempPath(), "{32A50DDE-8C0D-4331-929B-F5D3590845C3}.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			try
			{
				instanceLockFile.Lock(0, 1);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		private void ShowUsageDataDialog()
		{
			// A null value means the user has not been asked yet; once an answer is saved, the
			// dialog is not shown again.
			bool? usageDataCollectionEnabled = UserSettings.Parameters.UsageDataCollectionEnabled;
			if (usageDataCollectionEnabled == null)
			{
				using UsageDataForm usageDataForm = new UsageDataForm();
				usageDataForm.ShowDialog(this);
				UserSettings.Parameters.UsageDataCollectionEnabled = usageDataForm.UsageDataCollection;
				new PersistenceService().SaveParameters();

				ApplicationTrackingHelper.Init();

				// After the answer is saved, a service restart is requested through the elevated
				// process.
				this.InitRestartServiceOperation();
			}
		}

		private void OpenSettings()
		{
			// Skips opening a second modal dialog while the settings form is already showing.
			if (!this.settingsForm.Visible)
			{
				if (this.settingsForm.ShowDialog() == DialogResult.OK)
				{
					TrackerFactory.Instance.TrackEvent("Global Settings Changed");
					this.InitRestartServiceOperation();
				}

				// The control is refreshed whether the dialog was accepted or cancelled, as long
				// as it still exists.
				if (this.configurationUserControl?.IsDisposed == false)
				{
					this.configurationUserControl.RefreshContent();
				}
			}
		}

		private void InitRestartServiceOperation()
		{
			var elevatedProcess = new ElevatedProcess();
			elevatedProcess.OnExit += this.ElevatedProcess_OnExit;
			// State and connection change only if the elevated process started. The Restarting
			// state makes the timer skip its checks until ElevatedProcess_OnExit rebuilds the
			// connection.
			if (elevatedProcess.Start(Program.RestartServiceVerb))
			{
				this.SetServerState(ServerState.Restarting);
				this.CloseCommunication();
			}
		}

		private void RestartServiceControl()
		{
			// Dropping the old client first makes InitServiceControl build a new one when the
			// service is running.
			this.CloseCommunication();
			this.InitServiceControl();
		}

		private void InitServiceControl()
		{
			// Installation is checked first, because a service that is not installed is not
			// running either.
			if (!this.radarTrackingService.IsInstalled)
			{
				this.SetServerState(ServerState.NotInstalled);
			}
			else if (!this.radarTrackingService.IsRunning)
			{
				this.SetServerState(ServerState.NotRunning);
			}
			else if (this.clientCommunication == null)
			{
				// A client is created only for a running service that has none yet. Both handlers
				// are attached before the state is set to Running.
				this.clientCommunication = new ClientCommunication();
				this.clientCommunication.OnStateChanged += this.ServiceControl_OnStateChanged;
				this.clientCommunication.OnConnectionStateChanged += this.ClientCommunication_OnConnectionStateChanged;

				this.configurationUserControl?.UpdateClientCommunication(this.clientCommunication);

				this.SetServerState(ServerState.Running);
			}
			else
			{
				// An existing client is kept and only asked to report its states again.
				this.RefreshServerStates();
			}
		}

		private void ClientCommunication_OnConnectionStateChanged(object sender, ConnectionStateEventArgs e)
		{
			// Connection events can come from another thread; the call is queued again on the UI
			// thread before any form state is touched.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler<ConnectionStateEventArgs>(this.ClientCommunication_OnConnectionStateChanged), sender, e);
				return;
			}

			switch (e.ConnectionState)
			{
				case ConnectionStates.Connected:
					this.SetServerState(ServerState.Running);
					this.RefreshServerStates();
					break;
				case ConnectionStates.Disconnected:
					this.SetServerState(ServerState.NoConnection);
					// Statuses from the lost connection are dropped; they come back through
					// RefreshStates after the next Connected event.
					this.controlGroupStatusDictionary.Clear();
					break;
				case ConnectionStates.Connecting:
					// do nothing, temporary state
					break;
				default:
					// Throws for any connection state not handled above.
					throw new ArgumentOutOfRangeException();
			}
		}

		private void CloseCommunication()
		{
			// The control is detached before the client is disposed, so it keeps no reference to a
			// disposed client.
			this.configurationUserControl?.UpdateClientCommunication(null);

			if (this.clientCommunication != null)
			{
				this.clientCommunication.OnStateChanged -= this.ServiceControl_OnStateChanged;
				this.clientCommunication.OnConnectionStateChanged -= this.ClientCommunication_OnConnectionStateChanged;
				this.clientCommunication.Dispose();
				this.clientCommunication = null;
			}

			// Calling this again with no client only clears the dictionary again.
			this.controlGroupStatusDictionary.Clear();
		}

		private void RefreshServerStates()
		{
			this.clientCommunication?.RefreshStates();
		}

		private void SetServerState(ServerState newServerState, bool showBalloonTip = true)
		{
			// Nothing changes when the state is the same, so repeated reports from the timer or
			// the service cause no flicker and no repeated balloon.
			if (newServerState != this.lastServerState)
			{
				this.lastServerState = newServerState;

				Icon trayIcon = Resources.TrayIcon;
				string tooltipText = string.Empty;
				ToolTipIcon balloonTipIcon = ToolTipIcon.Info;
				string balloonTipText = string.Empty;

				switch (this.lastServerState)
				{
					case ServerState.NotInstalled:
						Log.Error("Service not installed");
						trayIcon = Resources.TrayIconError;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceNotRunning, Resources.ProductName);
						balloonTipIcon = ToolTipIcon.Error;
						balloonTipText = Resources.ServiceNotInstalled;
						break;
					case ServerState.NotRunning:
						Log.Warn("Service not running");
						trayIcon = Resources.TrayIcon;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceNotRunning, Resources.ProductName);
						// Only the first NotRunning or Running state after start-up shows a
						// balloon; later changes between them update the icon and tooltip only.
						if (!this.hasShownInitialRunningState)
						{
							balloonTipIcon = ToolTipIcon.Info;
							balloonTipText = Resources.ServiceNotStarted;
							this.hasShownInitialRunningState = true;
						}

						break;
					case ServerState.NoConnection:
						Log.Warn("Could not initialize service control");
						trayIcon = Resources.TrayIconMaintainance;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipCommunicationErrors, Resources.ProductName);
						balloonTipIcon = ToolTipIcon.Warning;
						balloonTipText = Resources.CommunicationError;
						break;
					case ServerState.Running:
						Log.Info("Service is running");
						trayIcon = Resources.TrayIconRunning;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceRunning, Resources.ProductName);
						if (!this.hasShownInitialRunningState)
						{
							balloonTipIcon = ToolTipIcon.Info;
							balloonTipText = Resources.ServiceRunning;
							this.hasShownInitialRunningState = true;
						}

						break;
					case ServerState.RunningWithErrors:
						Log.Info("Service is running with errors");
						trayIcon = Resources.TrayIconError;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceErrors, Resources.ProductName);
						// A warning balloon is shown at most once an hour. For example, errors
						// seen at 10:00 and again at 10:30 show one balloon; a return to errors
						// after 11:00 shows another.
						if (DateTime.Now - this.lastShownErrorTime > TimeSpan.FromHours(1))
						{
							balloonTipIcon = ToolTipIcon.Warning;
							balloonTipText = Resources.ServiceErrors;
							this.lastShownErrorTime = DateTime.Now;
						}

						break;
					case ServerState.Starting:
						Log.Info("Service is starting");
						trayIcon = Resources.TrayIconMaintainance;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceStarting, Resources.ProductName);
						break;
					case ServerState.Stopping:
						Log.Info("Service is stopping");
						trayIcon = Resources.TrayIconMaintainance;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceStopping, Resources.ProductName);
						break;
					case ServerState.Restarting:
						Log.Info("Service is restarting");
						trayIcon = Resources.TrayIconMaintainance;
						tooltipText = string.Format(CultureInfo.InvariantCulture, Resources.TooltipServiceRestarting, Resources.ProductName);
						break;
					// Keeps the default tray icon with an empty tooltip and no balloon.
					case ServerState.Unknown:
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				this.notifyIcon.Icon = trayIcon;
				this.notifyIcon.Text = tooltipText;
				// The same balloon text is not shown twice in a row. When there is no text, or
				// showBalloonTip is false, and an earlier balloon exists, hiding and showing the
				// icon clears that balloon.
				if (showBalloonTip && !string.IsNullOrEmpty(balloonTipText))
				{
					if (balloonTipText != this.lastBalloonTipText)
					{
						this.notifyIcon.ShowBalloonTip(5000, Resources.ProductName, balloonTipText, balloonTipIcon);
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(this.lastBalloonTipText))
					{
						// hides message
						this.notifyIcon.Visible = false;
						this.notifyIcon.Visible = true;
					}
				}

				this.lastBalloonTipText = balloonTipText;
			}
		}

		private void ServiceConnectionMonitorTimer_Tick(object sender, EventArgs e)
		{
			this.serviceConnectionMonitorTimer.Interval = 20000;

			// While a start, stop or restart is running, the checks are skipped;
			// ElevatedProcess_OnExit sets the state when it ends.
			if (this.lastServerState != ServerState.Starting &&
				this.lastServerState != ServerState.Stopping &&
				this.lastServerState != ServerState.Restarting)
			{
				if (!this.radarTrackingService.IsRunning)
				{
					this.SetServerState(this.radarTrackingService.IsInstalled ? ServerState.NotRunning : ServerState.NotInstalled);
					this.CloseCommunication();
				}
				else if (this.clientCommunication == null)
				{
					this.InitServiceControl();
				}
				else
				{
					try
					{
						// Causes the client object to connect to the service if it's not already connected. Any invocations will do it.
						EventHandler<StateChangedEventArgs> stateHandler = (s, a) => { };
						this.clientCommunication.OnStateChanged += stateHandler;
						this.clientCommunication.OnStateChanged -= stateHandler;
					}
					catch (RemotingException)
					{
						Log.Info("Refreshing service connection...");
						// A remoting failure means the connection went stale; the client is
						// dropped and rebuilt.
						this.RestartServiceControl();
					}
				}
			}
		}

		private void ConfigurationUserControl_OnOpenSettings(object sender, EventArgs e)
		{
			this.OpenSettings();
		}

		private void ConfigurationUserControl_OnOpenHelp(object sender, EventArgs e)
		{
			TrackerFactory.Instance.TrackEvent("Open Help");

			Process.Start("http://www.vendor.example/products/radar-autotracking/");
		}

		private void ConfigurationUserControl_OnGroupChanged(object sender, GroupChangedEventArgs e)
		{
			this.clientCommunication?.RefreshControlGroup(e.ControlGroupId);
		}

		private void ConfigurationUserControl_OnNeedUserSpace(object sender, EventArgs e)
		{
			this.WindowState = FormWindowState.Maximized;
		}

		private void ServiceControl_OnStateChanged(object sender, StateChangedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler<StateChangedEventArgs>(this.ServiceControl_OnStateChanged), sender, e);
			}
			else
			{
				// Removed deletes the group's entry; any other status replaces the stored one.
				if (e.ControlGroupStatus != ControlGroupStatus.Removed)
				{
					this.controlGroupStatusDictionary[e.ControlGroupId] = e.ControlGroupStatus;
				}
				else
				{
					_ = this.controlGroupStatusDictionary.Remove(e.ControlGroupId);
				}

				// For example, with two groups where one reports AuthenticationError the state is
				// RunningWithErrors; once that group reports another status or is removed, the
				// state goes back to Running with no balloon, which also clears a warning balloon
				// still showing.
				if (this.controlGroupStatusDictionary.Values.Any(s => s == ControlGroupStatus.AuthenticationError))
				{
					this.SetServerState(ServerState.RunningWithErrors);
				}
				else
				{
					this.SetServerState(ServerState.Running, false);
				}
			}
		}

		private void ElevatedProcess_OnExit(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(this.ElevatedProcess_OnExit), sender, e);
			}
			else
			{
				// The sender is the elevated process that exited; its exit code tells whether the
				// operation worked.
				var elevatedProcess = (Process)sender;
				if (elevatedProcess.ExitCode != 0)
				{
					_ = MessageBox.Show(
						"The operation failed. Exit code: " + elevatedProcess.ExitCode,
						Resources.ProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand
					);
				}

				// The connection is rebuilt whether or not the operation worked, so the state
				// again matches the service's real status.
				this.RestartServiceControl();
			}
		}

		private void TrayContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// Menu items are enabled from the service status queried when the menu opens, not from
			// the cached state.
			this.startServiceToolStripMenuItem.Enabled = this.radarTrackingService.IsInstalled && !this.radarTrackingService.IsRunning;
			this.restartServiceToolStripMenuItem.Enabled = this.radarTrackingService.IsInstalled && this.radarTrackingService.IsRunning;
			this.stopServiceToolStripMenuItem.Enabled = this.radarTrackingService.IsInstalled && this.radarTrackingService.IsRunning;
		}

		private void NotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The flag has to be set before Show, or SetVisibleCore would turn the show into a
			// hide.
			this.allowVisible = true;
			this.Show();
			this.Activate();
		}

		private void NotifyIcon_BalloonTipClicked(object sender, EventArgs e)
		{
			this.allowVisible = true;
			this.Show();
			this.Activate();
		}

		private void OpenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.allowVisible = true;
			this.Show();
			this.Activate();
		}

		private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Application.Exit closes the form, and with allowClose set, MainForm_FormClosing lets
			// that close go through.
			this.allowClose = true;
			Application.Exit();
		}

		private void StartServiceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var elevatedProcess = new ElevatedProcess();
			elevatedProcess.OnExit += this.ElevatedProcess_OnExit;
			if (elevatedProcess.Start(Program.StartServiceVerb))
			{
				this.SetServerState(ServerState.Starting);
				this.CloseCommunication();
			}
		}

		private void StopServiceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var elevatedProcess = new ElevatedProcess();
			elevatedProcess.OnExit += this.ElevatedProcess_OnExit;
			if (elevatedProcess.Start(Program.StopServiceVerb))
			{
				this.SetServerState(ServerState.Stopping);
				this.CloseCommunication();
			}
		}

		private void RestartServiceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.InitRestartServiceOperation();
		}

		private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!this.aboutBox.Visible)
			{
				_ = this.aboutBox.ShowDialog();
			}
		}

		private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.OpenSettings();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			Log.Info("Closing form. Reason: {0}", e.CloseReason);

			// Closing the window hides it to the tray; other close reasons, such as
			// Application.Exit, are not cancelled.
			if (e.CloseReason == CloseReason.UserClosing && !this.allowClose)
			{
				this.Hide();
				e.Cancel = true;
			}
		}

		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Releases the service connection once the form has actually closed.
			this.CloseCommunication();
		}
	}
}
