/*
 * Shows a connecting indicator while a background task loads device info, checks the capabilities
 * of the chosen unit type, reconfigures the device and downloads its views. The Load event starts
 * Connect, which runs the work on the default scheduler; its continuation runs on the UI
 * synchronization context, turns a failure into flags or an ErrorMessage, and raises OnClose with
 * OK or Cancel. The caller reads the results from the public properties after close. The Cancel
 * button cancels the shared token and closes at once; the worker only checks the token between
 * steps, and the continuation then stays silent.
 */
using System;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTrackingTrayApp.Util;
using System.Windows.Forms;
using System.Collections.Generic;
using Telvonex.LoggerRegistryConfig;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using Telvonex.ApplicationTracking;
using Telvonex.RadarTracker.Radar.EmbeddedTracking;
using Telvonex.RadarTracker.Radar.Image;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Persistence;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
	public sealed partial class ConnectionPanel : UserControl, IDialogPanel
	{
		/// <summary>
		/// Account name used when SetupControlQueuing has to install a new operator account on the
		/// device.
		/// </summary>
		private const string OperatorAccountName = "RadarTracking";

		private readonly IDeviceService deviceService;
		private readonly TrackerUnitType targetDeviceType;
		/// <summary>
		/// Group 1 captures the channel number, e.g. the key "ImageSource.I2.Type" yields 2.
		/// </summary>
		private readonly Regex radarChannelRegex = new Regex("ImageSource\\.I(\\d+)\\.Type", RegexOptions.Compiled);
		/// <summary>
		/// Cancelled by the Cancel button: no device setting is changed after it, and the checks
		/// report nothing more.
		/// </summary>
		private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

		/// <summary>
		/// Only stores state; nothing contacts the device until the Load event calls Connect.
		/// </summary>
		public ConnectionPanel(Device device, TrackerUnitType targetDeviceType)
		{
			this.Device = device;
			this.targetDeviceType = targetDeviceType;
			deviceService = new DeviceService();

			InitializeComponent();
			BackColor = TelvonexColors.Grey2;
			cancelButton.FlatAppearance.MouseOverBackColor = this.BackColor;
			cancelButton.FlatAppearance.MouseDownBackColor = this.BackColor;
		}

		public event DialogPanelCloseHandler? OnClose;

		/// <summary>
		/// Replaced on the worker thread by the result of LoadDeviceInfo, so it is read by the
		/// continuation and the caller only after that step.
		/// </summary>
		public Device Device { get; private set; }

		/// <summary>
		/// Assigned only in the FusedUnit step, which every type reaches last, so it stays unset if
		/// an earlier step fails.
		/// </summary>
		public IList<DeviceView> Views { get; private set; }

		public UserAccount? OperatorAccount { get; private set; }

		public bool IsPtzSupported { get; private set; }

		public PtzInfo? PtzInfo { get; private set; }

		/// <summary>
		/// Stays 0 when no ImageSource key has the value "Radar" or the number does not parse.
		/// </summary>
		public int RadarChannel { get; private set; }

		public double RadarMapHeightInMeters { get; private set; }

		public bool IsRadarCalibrated { get; private set; }

		/// <summary>
		/// Set together with IsAdminAccountRequired when an AuthorizationException ends the
		/// connection; ErrorMessage stays empty in that case.
		/// </summary>
		public bool IsAuthenticationRequired { get; private set; }

		public bool IsAdminAccountRequired { get; private set; }

		public string ErrorMessage { get; private set; }

		private void Connect()
		{
			// Cleared first so flags from an earlier failed attempt do not leak into this one.
			IsAuthenticationRequired = false;
			IsAdminAccountRequired = false;
			ErrorMessage = String.Empty;
			label.Text = string.Format(CultureInfo.InvariantCulture, Properties.Resources.ConnectionInProgressLabel, Device.Host);
			pictureBox.Image = Properties.Resources.Loader;

			// Started with CancellationToken.None, so ThrowIfCancellationRequested makes the task
			// faulted rather than cancelled; the continuation checks the cancellation flag before
			// the fault, so either way nothing is reported.
			Task.Factory.StartNew(() =>
			{
				Device = deviceService.LoadDeviceInfo(Device);

				// Radar runs the radar check, turns off embedded tracking, then downloads views;
				// Camera runs the camera check, sets up control queuing, then downloads views;
				// FusedUnit only downloads views.
				switch (targetDeviceType)
				{
					case TrackerUnitType.Radar:
						VerifyRadarCapabilities(Device);
						// Checked after the read-only verification and before the step that writes
						// to the device.
						cancellation.Token.ThrowIfCancellationRequested();
						TurnOffEmbeddedTracking(Device);
						// Intentional fall-through
						goto case TrackerUnitType.FusedUnit;

					case TrackerUnitType.Camera:
						VerifyCameraCapabilities(Device);
						cancellation.Token.ThrowIfCancellationRequested();
						SetupControlQueuing(Device);
						// Intentional fall-through
						goto case TrackerUnitType.FusedUnit;

					case TrackerUnitType.FusedUnit:
						Views = deviceService.DownloadDeviceViews(Device);
						break;

					default:
						// An unknown type faults the task and ends in the default unexpected-error
						// message.
						throw new ArgumentOutOfRangeException();
				}
			}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
			.ContinueWith(predecessor =>
			{
				// After the Cancel button the panel has already closed itself, so returning here
				// avoids a second OnClose.
				if (cancellation.IsCancellationRequested)
				{
					return;
				}

				if (predecessor.IsFaulted)
				{
					// Task.Exception is an AggregateException around the thrown exception, so its
					// first inner exception is used; the fallbacks keep exception non-null.
					var exception = predecessor.Exception?.InnerException ?? predecessor.Exception ?? new Exception("Unknown error");
					// The first matching case wins, so a more specific exception type must stay
					// above any base type it derives from.
					switch (exception)
					{
						case AuthorizationException _:
							IsAuthenticationRequired = true;
							IsAdminAccountRequired = exception is InsufficientRightsException;
							// Closes without an ErrorMessage; the caller is expected to go by the
							// two flags instead.
							FireCloseEvent(DialogResult.Cancel);
							return;

						case RedirectionException _:
							// With ForceHttps set, the message uses HttpRedirectionMessage with
							// the HTTPS port; otherwise HttpsRedirectionMessage with the host
							// only.
							if (Device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
							{
								ErrorMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.HttpRedirectionMessage, Device.HttpsPort, Device.Host);
							}
							else
							{
								ErrorMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.HttpsRedirectionMessage, Device.Host);
							}
							break;

						case AuthenticationException _:
							ErrorMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.DigestDisabledLabel, Device.Host);
							break;

						case TrustException _:
							ErrorMessage = Properties.Resources.CertificateTrustError;
							break;

						case ConnectionException _:
							ErrorMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.ConnectionErrorMessage, Device.Host, exception.Message);
							break;

						case SerialNumberMismatchException mismatch:
							ErrorMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.SerialNumberMismatchMessage, mismatch.ReceivedSerialNumber, Device.SerialNumber);
							break;

						case CapabilityException _:
							ErrorMessage = exception.Message;
							break;

						case UserAccountException _:
							Log.Error("Failed to install operator account", exception);
							ErrorMessage = Properties.Resources.OperatorAccountError;
							break;

						default:
							ErrorMessage = string.Format(CultureInfo.InvariantCulture, Properties.Resources.UnexpectedErrorMessage, exception.Message);
							break;
					}

					FireCloseEvent(DialogResult.Cancel);
				}
				else
				{
					FireCloseEvent(DialogResult.OK);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Blocks the worker thread, not the UI thread, since it only runs inside Connect's task.
		/// </summary>
		[SuppressMessage("Usage", "VSTHRD002:Avoid problematic synchronous waits", Justification = "Legacy code, needs refactoring to use async")]
		private void VerifyRadarCapabilities(Device device)
		{
			// Reads the radar flag and the whole ImageSource group in one request.
			var radarProperties = deviceService.ReadParameters(device, "Properties.Radar.Radar, root.ImageSource");
			// The CapabilityException message is shown unchanged by the continuation.
			if (!radarProperties.Any(p => p.Key == "Properties.Radar.Radar" && p.Value == "yes"))
			{
				throw new CapabilityException(string.Format(CultureInfo.InvariantCulture, Properties.Resources.NoRadarCapability, device.Model));
			}

			// When nothing matches, FirstOrDefault returns a default pair whose Key is null, hence
			// the null check.
			var radarChannelSetting = radarProperties.FirstOrDefault(p => radarChannelRegex.IsMatch(p.Key) && p.Value == "Radar").Key;
			if (radarChannelSetting != null)
			{
				var match = radarChannelRegex.Match(radarChannelSetting);
				if (match.Success && int.TryParse(match.Groups[1].Value, out var radarChannel))
				{
					this.RadarChannel = radarChannel;
				}
			}

			IRadarImageService service = new RadarImageService();
			// Both requests are started before waiting, so they run at the same time.
			var imageMetricSizeTask = service.GetImageMetricSizeAsync(device);
			var stateTask = service.GetCalibrationStateAsync(device);
			try
			{
				// On a 10 second time-out the method returns with height 0 and calibration false,
				// and the connection still succeeds.
				var successfullyFinished = Task.WaitAll(new Task[] { imageMetricSizeTask, stateTask }, TimeSpan.FromSeconds(10));
				if (!successfullyFinished)
				{
					// Time-out - we're done here...
					return;
				}

				this.RadarMapHeightInMeters = imageMetricSizeTask.Result;
				this.IsRadarCalibrated = stateTask.Result == CalibrationState.Calibrated;
			}
			catch (AggregateException e)
			{
				// A failed request is only tracked, not rethrown, so it does not stop the
				// connection.
				TrackerFactory.Instance.TrackError("Retrieve Radar State Info Failed", e.InnerExceptions.FirstOrDefault(), null);
			}
		}

		private void VerifyCameraCapabilities(Device device)
		{
			var isPtzEnabled = false;
			var isDigitalPtzDisabled = false;
			var isPanSupported = false;
			var isTiltSupported = false;

			// PTZ.Limit.L1 returns its sub-keys, of which MinFieldAngle and MaxFieldAngle are read
			// below.
			var parameters = deviceService.ReadParameters(device, "Properties.PTZ.PTZ,Properties.PTZ.DigitalPTZ,PTZ.Support.S1.ContinuousPan,PTZ.Support.S1.ContinuousTilt,PTZ.Support.S1.ContinuousZoom,PTZ.Limit.L1");
			if (parameters.TryGetValue("Properties.PTZ.PTZ", out string isPtzAvailableValue))
			{
				isPtzEnabled = isPtzAvailableValue == "yes";
			}

			if (parameters.TryGetValue("Properties.PTZ.DigitalPTZ", out string isPtzDigitalAvailableValue))
			{
				// A missing key leaves this false, which makes PTZ unsupported.
				isDigitalPtzDisabled = isPtzDigitalAvailableValue == "no";
			}

			if (parameters.TryGetValue("PTZ.Support.S1.ContinuousPan", out string isPanSupportedValue))
			{
				isPanSupported = isPanSupportedValue == "true";
			}

			if (parameters.TryGetValue("PTZ.Support.S1.ContinuousTilt", out string isTiltSupportedValue))
			{
				isTiltSupported = isTiltSupportedValue == "true";
			}

			// The default PtzInfo is kept unless both field angles are present.
			PtzInfo = new PtzInfo();
			if (parameters.TryGetValue("PTZ.Limit.L1.MinFieldAngle", out string minFieldAngle))
			{
				// The stored value is divided by 10, e.g. "550" gives 55.0; a non-numeric value
				// throws and faults the connection.
				var min = Convert.ToDouble(minFieldAngle, CultureInfo.InvariantCulture) / 10.0;
				if (parameters.TryGetValue("PTZ.Limit.L1.MaxFieldAngle", out string maxFieldAngle))
				{
					var max = Convert.ToDouble(maxFieldAngle, CultureInfo.InvariantCulture) / 10.0;
					PtzInfo = new PtzInfo(min, max);
				}
			}

			// All four conditions are required; digital PTZ must be explicitly "no".
			IsPtzSupported = isDigitalPtzDisabled && isPtzEnabled && isPanSupported && isTiltSupported;

			if (!IsPtzSupported)
			{
				return;
			}

			// The proportional speed probe is optional: any failure is tracked and the connection
			// continues.
			try
			{
				IRestApi restApi = new DeviceService();
				var response = restApi.CallGetMethod(device, "telvonex-cgi/com/ptz.cgi", "info=1");
				// A plain substring test on the raw response text.
				if (response.Contains("proportionalspeed"))
				{
					PtzInfo.CanDisableProportionalSpeed = true;
				}
			}
			catch (Exception e)
			{
				TrackerFactory.Instance.TrackError("Proportional Speed Check Error", e, device.Model + "@" + device.FirmwareVersion);
			}
		}

		private static void TurnOffEmbeddedTracking(Device device)
		{
			IEmbeddedTrackingController embeddedTrackingController = new EmbeddedTrackingController();
			// Turns tracking off only if it is on, then reads the state again to confirm.
			if (!embeddedTrackingController.IsEmbeddedTrackingOn(device))
			{
				return; //Embedded tracking already off
			}

			embeddedTrackingController.TurnOffEmbeddedTracking(device);
			if (embeddedTrackingController.IsEmbeddedTrackingOn(device))
			{
				// A generic Exception here ends in the default unexpected-error message.
				throw new Exception("Embedded autotracking could not be turned off.");
			}

			Log.Info("Turned off embedded autotracking on " + device.SerialNumber);
		}

		private void SetupControlQueuing(Device device)
		{
			// If these writes fail, both the operator account and control queueing are skipped and
			// OperatorAccount stays null.
			if (!deviceService.WriteParameters(device, new Dictionary<string, string>
			{
				{ "PTZ.UserCtlQueue.U0.UseCookie", "no" },
				{ "PTZ.UserCtlQueue.U1.UseCookie", "no" },
				{ "PTZ.UserCtlQueue.U2.UseCookie", "no" }
			}))
			{
				Log.Warn("Control Queuing is not supported on {0} (firmware version: {1}). Could not write to UseCookie.", device.Host, device.FirmwareVersion);
				return;
			}
			// Reuses a stored account for this serial number that still authenticates, otherwise
			// installs a new one with a random password.
			OperatorAccount = FindKnownOperatorAccount(device) ?? deviceService.InstallUserAccount(device, AccountType.Operator, OperatorAccountName, GeneratePassword());

			if (!deviceService.WriteParameters(device, new Dictionary<string, string>
			{
				{ "PTZ.Various.V1.CtlQueueing", "true" }
			}))
			{
				// Thrown after the account may already be installed on the device.
				throw new Exception(string.Format(CultureInfo.InvariantCulture, "Failed to enable Control Queue on {0}", device.Host));
			}
		}

		private UserAccount? FindKnownOperatorAccount(Device device)
		{
			IPersistenceService persistenceService = new PersistenceService();
			var configuration = persistenceService.LoadConfiguration();
			// Collects matching units from the camera lists of all control groups; more than one
			// can match.
			IEnumerable<TrackerUnit> cameras = configuration.ControlGroups.SelectMany(controlGroup => controlGroup.CameraList.Where(trackerUnit => trackerUnit.Device.SerialNumber == device.SerialNumber));
			foreach (var trackerUnit in cameras)
			{
				try
				{
					// A test read with the stored credentials; the first account that succeeds is
					// returned.
					deviceService.ReadParameters(device, "Properties.API.HTTP.Version", CancellationToken.None, trackerUnit.OperatorAccount);
					return trackerUnit.OperatorAccount;
				}
				catch (AuthorizationException) //Account has been changed. Password is no longer valid
				{ }
				catch (CryptographicException) //Account has been changed. Password is no longer valid
				{ }
			}
			return null;
		}

		private static string GeneratePassword()
		{
			// Camera only has a valid subset of the ASCII chars.
			const int NumberOfValidChars = 94;
			const int ValidCharacterOffset = 32;

			byte[] rndBytes = new byte[16];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(rndBytes);
			}

			var sb = new StringBuilder();
			foreach (var bt in rndBytes)
			{
				// Each byte maps to a character from 32 to 125, e.g. byte 200 gives 200 % 94 = 12,
				// plus 32 = 44 (','); the password has 16 characters.
				sb.Append((char)(ValidCharacterOffset + bt % NumberOfValidChars));
			}

			return sb.ToString();
		}

		private void FireCloseEvent(DialogResult dialogResult)
		{
			OnClose?.Invoke(this, new DialogPanelCloseArgs(dialogResult));
		}

		private void ConnectionPanel_Load(object sender, EventArgs e)
		{
			Connect();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			// Cancels before closing so the continuation sees the flag and does not close again.
			cancellation.Cancel();
			FireCloseEvent(DialogResult.Cancel);
		}
	}
}
