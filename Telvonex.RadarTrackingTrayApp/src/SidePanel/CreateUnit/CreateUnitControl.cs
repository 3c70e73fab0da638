/*
 * Adds a new radar or camera, or re-enters the address of an existing unit, in a row that swaps
 * panels. A new unit starts at the LinkPanel; its close opens the entry panel. OK parses the
 * address into a Device, applies any credentials and shows a ConnectionPanel. That panel's close
 * either returns to the entry with a message or builds TrackerUnit and raises OnClose with OK. The
 * entry panel is kept and reused, while every other panel is disposed once it is replaced.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.Util;

namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
    /// <summary>
    /// Side-panel row that adds a radar or camera to a group, or repairs the address or
    /// credentials of an existing unit. It shows the LinkPanel (new units only), then the address
    /// and credential entry, then the ConnectionPanel that checks the device. OnClose reports OK
    /// with TrackerUnit filled in, or Cancel when the user gave up.
    /// </summary>
    public class CreateUnitControl : TableLayoutRowControl, IDialogPanel
    {
        private readonly TrackerUnitType trackerUnitType;
        /// <summary>
        /// Null for a new unit. When set, its device details, name and video port carry over into
        /// the result.
        /// </summary>
        private readonly TrackerUnit existingTrackerUnit;
        /// <summary>
        /// The panel now docked in the row; ShowPanel uses it to remove and dispose the one being
        /// replaced.
        /// </summary>
        private Control activePanel;

        public event DialogPanelCloseHandler OnClose;

        public CreateUnitControl(TrackerUnitType trackerUnitType)
        {
            this.trackerUnitType = trackerUnitType;
            InitializeComponent();

            var linkPanel = new LinkPanel(trackerUnitType);
            linkPanel.OnClose += LinkPanel_OnClose;
            ShowPanel(linkPanel);
        }

        /// <summary>
        /// Opens the entry for an existing unit, filled with its address. Empty credentials keep
        /// the stored ones.
        /// </summary>
        public CreateUnitControl(TrackerUnit trackerUnit, bool isAccessDenied)
        {
            trackerUnitType = trackerUnit.TrackerUnitType;
            existingTrackerUnit = trackerUnit;
            InitializeComponent();

            addressTextBox.Text = GetAddress(trackerUnit.Device);
            // When access was denied, the credential prompt is shown and the user name box gets
            // the focus. Otherwise no message is shown.
            ShowEntryPanel(isAccessDenied ? Resources.CredentialRequestLabel : string.Empty);
        }

        /// <summary>
        /// Set only after a successful check, and just before OnClose reports OK.
        /// </summary>
        public TrackerUnit TrackerUnit { get; private set; }

        public bool IsRadarCalibrated { get; private set; }

        public double RadarMapHeightInMeters { get; private set; }

        /// <summary>
        /// Reads "host", "host:port" or "https://host:port". A port other than 80 is stored with
        /// forceDigest. Returns null for anything else.
        /// </summary>
        private static Device CreateDevice(string address, Device existingDevice)
        {
            address = address.Trim();
            if (!Uri.TryCreate(address.Contains("://") ? address : "http://" + address, UriKind.Absolute, out var uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                || uri.PathAndQuery != "/" || uri.Host.Length == 0)
            {
                return null;
            }

            var isHttps = uri.Scheme == Uri.UriSchemeHttps;
            var securityOptions = isHttps ? SecurityFlags.ForceHttps : uri.Port != 80 ? SecurityFlags.ForceDigest : SecurityFlags.None;
            // Serial number, model and encrypted credentials come from the existing device, so an
            // edit without new credentials keeps the stored ones.
            return new Device(uri.Host, existingDevice?.SerialNumber, existingDevice?.Model, isHttps ? 80 : uri.Port, isHttps ? uri.Port : 443, securityOptions)
            {
                EncUser = existingDevice?.EncUser,
                EncPass = existingDevice?.EncPass
            };
        }

        /// <summary>
        /// Builds the text CreateDevice reads, so an existing unit's address re-parses to the same
        /// ports and flags. ForceDigest on port 80 shows the bare host.
        /// </summary>
        private static string GetAddress(Device device)
        {
            if (device.SecurityOptions.HasFlag(SecurityFlags.ForceHttps))
            {
                return string.Format(CultureInfo.InvariantCulture, "https://{0}:{1}", device.Host, device.HttpsPort);
            }

            return device.SecurityOptions.HasFlag(SecurityFlags.ForceDigest) && device.HttpPort != 80
                ? string.Format(CultureInfo.InvariantCulture, "{0}:{1}", device.Host, device.HttpPort)
                : device.Host;
        }

        /// <summary>
        /// Replaces the shown panel. The new one takes the focus before the old one goes, so the
        /// row itself is never left.
        /// </summary>
        private void ShowPanel(Control panel)
        {
            var previousPanel = activePanel;
            activePanel = panel;
            panel.Dock = DockStyle.Fill;
            // The entry panel's rows autosize, so its height is measured for the current width.
            // Other panels keep their own height.
            Height = panel == entryPanel ? entryPanel.GetPreferredSize(new Size(Width, 0)).Height : panel.Height;
            Controls.Add(panel);
            panel.Focus();
            // The same panel shown again, for example the entry panel with a new message, is kept
            // and not removed.
            if (previousPanel == null || previousPanel == panel)
            {
                return;
            }

            Controls.Remove(previousPanel);
            // The entry panel is only detached, because OK and failed checks bring it back.
            if (previousPanel != entryPanel)
            {
                previousPanel.Dispose();
            }
        }

        private void ShowEntryPanel(string message)
        {
            pictureBox.Image = trackerUnitType == TrackerUnitType.Radar ? Resources.Radar_32x32 : Resources.Camera_32x32;
            messageLabel.Text = message;
            messageLabel.Visible = !string.IsNullOrEmpty(message);
            ShowPanel(entryPanel);
            // The message decides the focus: credential messages focus the user name box, and
            // every other message focuses the address box.
            if (message == Resources.CredentialRequestLabel || message == Resources.InsufficientRightsLabel)
            {
                userTextBox.Focus();
            }
            else
            {
                addressTextBox.Focus();
            }
        }

        private void LinkPanel_OnClose(object sender, DialogPanelCloseArgs e)
        {
            ShowEntryPanel(string.Empty);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var device = CreateDevice(addressTextBox.Text, existingTrackerUnit?.Device);
            // An unreadable address goes back to the entry with a format error and no check is
            // started.
            if (device == null)
            {
                ShowEntryPanel(Resources.AddressFormatError);
                return;
            }

            // Credentials are replaced only when either field has text. With both empty, the
            // device keeps the copied encrypted ones.
            if (userTextBox.Text.Length > 0 || passwordTextBox.Text.Length > 0)
            {
                device = new DeviceService().UpdateCredentials(device, userTextBox.Text, passwordTextBox.Text);
            }

            var connectionPanel = new ConnectionPanel(device, trackerUnitType);
            connectionPanel.OnClose += ConnectionPanel_OnClose;
            ShowPanel(connectionPanel);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            OnClose?.Invoke(this, new DialogPanelCloseArgs(DialogResult.Cancel));
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Suppressing the key press keeps Enter and Escape from reaching the text box
                // after they act as OK and Cancel.
                e.SuppressKeyPress = true;
                OkButton_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                CancelButton_Click(sender, e);
            }
        }

        /// <summary>
        /// A check the user cancelled still reports when it ends, so only the first report counts.
        /// Failures go back to the entry with the panel's message; a device without an enabled
        /// view has no video port to use.
        /// </summary>
        private void ConnectionPanel_OnClose(object sender, DialogPanelCloseArgs e)
        {
            var connectionPanel = (ConnectionPanel)sender;
            // Unsubscribing before anything else means any later report from the same panel is
            // ignored.
            connectionPanel.OnClose -= ConnectionPanel_OnClose;

            if (e.DialogResult != DialogResult.OK)
            {
                // When authentication is required, an admin requirement gives the
                // insufficient-rights message and otherwise the credential request. All other
                // failures show the panel's own error message.
                ShowEntryPanel(connectionPanel.IsAuthenticationRequired
                    ? connectionPanel.IsAdminAccountRequired ? Resources.InsufficientRightsLabel : Resources.CredentialRequestLabel
                    : connectionPanel.ErrorMessage);
                return;
            }

            var view = connectionPanel.Views.FirstOrDefault();
            if (view == null)
            {
                ShowEntryPanel(Resources.VideoPortDisabled);
                return;
            }

            var device = connectionPanel.Device;
            // An existing unit keeps its name. A new one is named from model and host, with the
            // view name added only when the device has several views.
            var name = existingTrackerUnit?.Name ?? (connectionPanel.Views.Count > 1
                ? string.Format(CultureInfo.InvariantCulture, Resources.TrackerUnitDefaultNameWithPortName, device.Model, device.Host, view.Name)
                : string.Format(CultureInfo.InvariantCulture, Resources.TrackerUnitDefaultName, device.Model, device.Host));

            // An existing unit keeps its video port; a new one takes the first view's port.
            TrackerUnit = new TrackerUnit(device, existingTrackerUnit?.VideoPort ?? view.VideoPort.ToString(CultureInfo.InvariantCulture), name, trackerUnitType)
            {
                IsPtzSupported = connectionPanel.IsPtzSupported,
                PtzInfo = connectionPanel.PtzInfo,
                OperatorAccount = connectionPanel.OperatorAccount,
                // ImageSource.I0 is video port 1.
                RadarPort = (connectionPanel.RadarChannel + 1).ToString(CultureInfo.InvariantCulture)
            };
            // These are set before OnClose so the handler can read them alongside TrackerUnit.
            IsRadarCalibrated = connectionPanel.IsRadarCalibrated;
            RadarMapHeightInMeters = connectionPanel.RadarMapHeightInMeters;

            OnClose?.Invoke(this, new DialogPanelCloseArgs(DialogResult.OK));
        }

        #region Designer stuff

        private DoubleBufferedTableLayoutPanel entryPanel;
        private PictureBox pictureBox;
        private Label addressLabel;
        private TextBox addressTextBox;
        private Label userLabel;
        private TextBox userTextBox;
        private Label passwordLabel;
        private TextBox passwordTextBox;
        private Label messageLabel;
        private FlowLayoutPanel buttonPanel;
        private Button okButton;
        private Button cancelButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The entry panel is detached from Controls whenever another panel shows, so the
                // base dispose might not reach it and it is disposed here.
                entryPanel.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The entry panel is built here but not added to Controls; ShowPanel adds it when it is
        /// first shown.
        /// </summary>
        private void InitializeComponent()
        {
            entryPanel = new DoubleBufferedTableLayoutPanel();
            pictureBox = new PictureBox();
            addressLabel = new Label();
            addressTextBox = new TextBox();
            userLabel = new Label();
            userTextBox = new TextBox();
            passwordLabel = new Label();
            passwordTextBox = new TextBox();
            messageLabel = new Label();
            buttonPanel = new FlowLayoutPanel();
            okButton = new Button();
            cancelButton = new Button();
            entryPanel.SuspendLayout();
            buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // entryPanel
            // 
            entryPanel.ColumnCount = 3;
            entryPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 53F));
            entryPanel.ColumnStyles.Add(new ColumnStyle());
            entryPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            entryPanel.Controls.Add(pictureBox, 0, 0);
            entryPanel.Controls.Add(addressLabel, 1, 0);
            entryPanel.Controls.Add(addressTextBox, 2, 0);
            entryPanel.Controls.Add(userLabel, 1, 1);
            entryPanel.Controls.Add(userTextBox, 2, 1);
            entryPanel.Controls.Add(passwordLabel, 1, 2);
            entryPanel.Controls.Add(passwordTextBox, 2, 2);
            entryPanel.Controls.Add(messageLabel, 1, 3);
            entryPanel.Controls.Add(buttonPanel, 1, 4);
            entryPanel.SetColumnSpan(messageLabel, 2);
            entryPanel.SetColumnSpan(buttonPanel, 2);
            entryPanel.SetRowSpan(pictureBox, 3);
            entryPanel.Name = "entryPanel";
            entryPanel.Padding = new Padding(0, 4, 10, 4);
            entryPanel.RowCount = 5;
            for (var i = 0; i < entryPanel.RowCount; i++)
            {
                entryPanel.RowStyles.Add(new RowStyle());
            }

            entryPanel.Size = new Size(633, 150);
            entryPanel.TabIndex = 0;
            // 
            // pictureBox
            // 
            pictureBox.Margin = new Padding(10, 3, 10, 3);
            pictureBox.Name = "pictureBox";
            pictureBox.Size = new Size(33, 33);
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.TabStop = false;
            // 
            // addressLabel, userLabel, passwordLabel
            // 
            foreach (var label in new[] { addressLabel, userLabel, passwordLabel })
            {
                label.Anchor = AnchorStyles.Left;
                label.AutoSize = true;
                label.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
                label.ForeColor = TelvonexColors.Grey7;
            }

            addressLabel.Text = "Address";
            userLabel.Text = "User name";
            passwordLabel.Text = "Password";
            // 
            // addressTextBox, userTextBox, passwordTextBox
            // 
            var tabIndex = 0;
            foreach (var textBox in new[] { addressTextBox, userTextBox, passwordTextBox })
            {
                textBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                textBox.TabIndex = tabIndex++;
                textBox.KeyDown += TextBox_KeyDown;
            }

            addressTextBox.Name = "addressTextBox";
            userTextBox.Name = "userTextBox";
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.UseSystemPasswordChar = true;
            // 
            // messageLabel
            // 
            messageLabel.AutoSize = true;
            messageLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            messageLabel.ForeColor = TelvonexColors.Red;
            messageLabel.MaximumSize = new Size(540, 0);
            messageLabel.Name = "messageLabel";
            // 
            // buttonPanel
            // 
            buttonPanel.Anchor = AnchorStyles.Left;
            buttonPanel.AutoSize = true;
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.FlowDirection = FlowDirection.LeftToRight;
            buttonPanel.Name = "buttonPanel";
            buttonPanel.TabIndex = 3;
            // 
            // okButton
            // 
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 25);
            okButton.TabIndex = 0;
            okButton.Text = "OK";
            okButton.ApplyDefaultStyles();
            okButton.Click += OkButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 25);
            cancelButton.TabIndex = 1;
            cancelButton.Text = Resources.CancelButtonLabel;
            cancelButton.ApplyDefaultStyles();
            cancelButton.Click += CancelButton_Click;
            // 
            // CreateUnitControl
            // 
            BackColor = TelvonexColors.Grey2;
            Name = "CreateUnitControl";
            buttonPanel.ResumeLayout(false);
            buttonPanel.PerformLayout();
            entryPanel.ResumeLayout(false);
            entryPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
