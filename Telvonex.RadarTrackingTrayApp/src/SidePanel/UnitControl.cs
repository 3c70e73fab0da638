/*
 * A side-panel row for one tracker unit: an icon, a name that can be edited in place, a status
 * line that can act as a link, and a "more" button that opens a context menu. The row's state is
 * the reported device status, whether configuration is allowed, selection and focus. Each change
 * to that state goes through UpdateControls, which recomputes colours, icons, link styling, menu
 * enablement and the tooltip. The control does not persist anything itself. It edits the
 * TrackerUnit it was given, then raises OnUnitChanged, OnBeginCalibration, OnRemove or the
 * show/hide child events so the host can act.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.ApplicationTracking;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.Calibration;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Settings;
using Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit;
using Telvonex.RadarTrackingTrayApp.Util;
using Point = System.Drawing.Point;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
  public class UnitControl : TableLayoutRowControl
  {
    /// <summary>
    /// Last status received through UpdateStatus or set by the on/off menu item. It drives the
    /// status text, the link, the menu enablement and CanCalibrate.
    /// </summary>
    private DeviceStatus deviceStatus;
    /// <summary>
    /// Starts true only for radar units. SetConfigurationEnabled can later turn it on or off for
    /// any unit type.
    /// </summary>
    private bool canConfigure;

    /// <summary>
    /// Set by the Enter and Leave handlers. It only matters while selected, where it picks Blue4
    /// (focused) over Grey7.
    /// </summary>
    private bool gotFocus;
    private bool isSelected;
    /// <summary>
    /// Lets NameLabel_KeyUp act only on keys whose press also reached the name box. A key released
    /// here after being pressed in another control is ignored.
    /// </summary>
    private bool isKeyDown;

    public event EventHandler<EntityChangedEventArgs> OnUnitChanged;
    public event EventHandler OnBeginCalibration;
    public event EventHandler OnRemove;
    public event EventHandler<ChildControlEventArgs> OnShowChildControl;
    public event EventHandler<ChildControlEventArgs> OnHideChildControl;

    public TrackerUnit TrackerUnit { get; }

    /// <summary>
    /// Passed unchanged to CameraSettingsForm, so the host should set it before the camera settings
    /// item is used.
    /// </summary>
    public IList<FilterArea> FilterAreaList { get; set; }

    /// <summary>
    /// The designer's placeholder status text is cleared, so nothing shows until the first
    /// UpdateStatus. UpdateToolTip reads TrackerUnit, so it must run after the assignment.
    /// </summary>
    public UnitControl(TrackerUnit trackerUnit)
    {
      InitializeComponent();
      statusLabel.Text = string.Empty;
      TrackerUnit = trackerUnit;

      UpdateToolTip();

      canConfigure = TrackerUnit.TrackerUnitType == TrackerUnitType.Radar;

      var showCameraSettings = TrackerUnit.TrackerUnitType == TrackerUnitType.Camera;

      disableToolStripMenuItem.Visible = showCameraSettings;
      cameraSettingsToolStripSeparator2.Visible = showCameraSettings;
      cameraSettingsToolStripSeparator3.Visible = showCameraSettings;
      cameraSettingsToolStripMenuItem.Visible = showCameraSettings;
    }

    /// <summary>
    /// Returns early when nothing changes, which skips the recolouring and image work in
    /// UpdateControls.
    /// </summary>
    public void SetSelected(bool selected)
    {
      if (selected == isSelected)
        return;

      isSelected = selected;
      UpdateControls();
    }

    public void SetConfigurationEnabled(bool enabled)
    {
      canConfigure = enabled;
      UpdateControls();
    }

    /// <summary>
    /// A repeated status is dropped here, so polling with the same value costs nothing. This is
    /// also why other code resets the status to Unknown to force the next real status through.
    /// </summary>
    public void UpdateStatus(DeviceStatus status)
    {
      if (status == deviceStatus)
        return;

      deviceStatus = status;

      statusLabel.Text = GetDeviceStatusText(status);

      UpdateControls();
    }

    /// <summary>
    /// Unknown yields an empty string, which leaves the status line blank. Statuses without their
    /// own case fall to default and print the enum name, for example Maintenance gives "Status:
    /// Maintenance".
    /// </summary>
    private static string GetDeviceStatusText(DeviceStatus status)
    {
      var statusText = "Status: ";
      switch (status)
      {
        case DeviceStatus.NoContact:
          statusText += "No connection";
          break;
        case DeviceStatus.Starting:
          statusText += "Connecting...";
          break;
        case DeviceStatus.AccessDenied:
          statusText += "Access denied";
          break;
        case DeviceStatus.Active:
          statusText += "Okay";
          break;
        case DeviceStatus.NotConfigured:
          statusText += "Not configured";
          break;
        case DeviceStatus.VideoOnly:
          statusText += "Video only";
          break;
        case DeviceStatus.Disabled:
          statusText += "Off";
          break;
        case DeviceStatus.Error:
          statusText += "Something is wrong";
          break;
        case DeviceStatus.Unknown:
          return string.Empty;
        default:
          statusText += status;
          break;
      }

      return statusText;
    }

    /// <summary>
    /// Calibration needs configuration to be allowed and a status where the device is reachable and
    /// fully connected. For example, NotConfigured and Active pass, while Starting and NoContact
    /// fail.
    /// </summary>
    private bool CanCalibrate()
    {
      if (!canConfigure)
        return false;

      return deviceStatus != DeviceStatus.Starting &&
             deviceStatus != DeviceStatus.VideoOnly &&
             deviceStatus != DeviceStatus.AccessDenied &&
             deviceStatus != DeviceStatus.NoContact &&
             deviceStatus != DeviceStatus.Error;
    }

    /// <summary>
    /// Computes all visuals from the fields alone, so it can be called again at any time. Selected
    /// rows use a white name background while the name is being edited.
    /// </summary>
    private void UpdateControls()
    {
      if (isSelected)
      {
        BackColor = gotFocus ? TelvonexColors.Blue4 : TelvonexColors.Grey7;
        nameLabel.BackColor = !nameLabel.ReadOnly ? Color.White : gotFocus ? TelvonexColors.Blue4 : TelvonexColors.Grey7;
      }
      else
      {
        BackColor = TelvonexColors.Grey2;
        nameLabel.BackColor = TelvonexColors.Grey2;
      }

      if (nameLabel.ReadOnly)
      {
        nameLabel.ForeColor = isSelected ? Color.White : TelvonexColors.Grey7;
      }

      var videoOnly = deviceStatus == DeviceStatus.VideoOnly;

      // While the status is Unknown (before the first report, after turning on, or after a dialog
      // edit) the on/off item cannot be used. It is also disabled for VideoOnly.
      if (deviceStatus == DeviceStatus.Unknown)
      {
        disableToolStripMenuItem.Enabled = false;
      }
      else
      {
        disableToolStripMenuItem.Enabled = !videoOnly;

        // These two statuses offer "Turn on", matching the branch in
        // DisableToolStripMenuItem_Click that re-enables the unit and clears maintenance.
        if (deviceStatus == DeviceStatus.Disabled || deviceStatus == DeviceStatus.Maintenance)
        {
          disableToolStripMenuItem.Text = "Turn on";
        }
        else
        {
          disableToolStripMenuItem.Text = "Turn off";
        }
      }

      calibrateToolStripMenuItem.Enabled = CanCalibrate();
      cameraSettingsToolStripMenuItem.Enabled = canConfigure && !videoOnly;
      // Report presence is rechecked on every call. Both ways of opening the menu call
      // UpdateControls first, so these items reflect the current state.
      saveDiagnosticsToolStripMenuItem.Enabled = CalibrationReportService.HasReport(TrackerUnit);
      viewDiagnosticsToolStripMenuItem.Enabled = CalibrationReportService.HasReport(TrackerUnit);

      // The link spans the whole status text. Its colour is white on a selected row, Blue4 for
      // NotConfigured, and Red for AccessDenied and NoContact.
      if (ShowStatusActionLink())
      {
        statusLabel.LinkArea = new LinkArea(0, statusLabel.Text.Length);
        statusLabel.LinkBehavior = LinkBehavior.AlwaysUnderline;
        statusLabel.LinkColor = isSelected
          ? Color.White
          : deviceStatus == DeviceStatus.NotConfigured
            ? TelvonexColors.Blue4
            : TelvonexColors.Red;
        // Matching the active colour keeps the link from changing colour while it is being
        // clicked.
        statusLabel.ActiveLinkColor = statusLabel.LinkColor;

        UpdateToolTip();
      }
      else
      {
        // A blank status has no link to remove. Links set on an empty text are never laid out
        // under Mono, and the next mouse move over the label then throws.
        if (statusLabel.Text.Length > 0)
          statusLabel.LinkArea = new LinkArea(0, 0);
        statusLabel.LinkBehavior = LinkBehavior.NeverUnderline;
        statusLabel.ForeColor = isSelected ? TelvonexColors.Grey2 : TelvonexColors.Grey6;

        UpdateToolTip();
      }

      if (isSelected)
      {
        // The current images are recoloured white on a selected row. Deselecting puts back the
        // stock resources, picking the icon by unit type.
        pictureBox.Image = ImageManipulator.Colorize(pictureBox.Image, Color.White);
        moreButton.Image = ImageManipulator.Colorize(moreButton.Image, Color.White);
      }
      else
      {
        pictureBox.Image = TrackerUnit.TrackerUnitType == TrackerUnitType.Radar
          ? Properties.Resources.Radar_20x20
          : Properties.Resources.Camera_20x20;

        moreButton.Image = Properties.Resources.More_16x16;
      }
    }

    /// <summary>
    /// Lists the statuses whose link does something in StatusLabel_Click. NotConfigured counts only
    /// when calibration is allowed. The two methods, and GetStatusActionLinkHelp, need to be kept
    /// in step.
    /// </summary>
    private bool ShowStatusActionLink()
    {
      return deviceStatus == DeviceStatus.NotConfigured && CanCalibrate() ||
             deviceStatus == DeviceStatus.AccessDenied ||
             deviceStatus == DeviceStatus.NoContact;
    }

    /// <summary>
    /// Returns the hint that is put in front of the tooltip, and an empty string when no link is
    /// shown. An enum value missing from the cases throws ArgumentOutOfRangeException.
    /// </summary>
    private string GetStatusActionLinkHelp()
    {
      if (!ShowStatusActionLink())
        return string.Empty;

      switch (deviceStatus)
      {
        case DeviceStatus.NotConfigured:
          return "Click the link to configure this device.";
        case DeviceStatus.AccessDenied:
          return "Click the link to update the username and password for this device.";
        case DeviceStatus.NoContact:
          return "Click the link to update the address information for this device.";
        case DeviceStatus.Error:
          return "Something is wrong with this device. Remove it and add it again.";
        case DeviceStatus.Active:
        case DeviceStatus.Starting:
        case DeviceStatus.Disabled:
        case DeviceStatus.Maintenance:
        case DeviceStatus.Idle:
        case DeviceStatus.Passive:
        case DeviceStatus.Unknown:
        case DeviceStatus.VideoOnly:
          return string.Empty;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Fills the resource template with host, serial number, model and video port, using the
    /// invariant culture. When there is a link hint it comes first, followed by a blank line. The
    /// same text is set on the icon, the name and the status.
    /// </summary>
    private void UpdateToolTip()
    {
      var tooltipText = string.Format(
        System.Globalization.CultureInfo.InvariantCulture,
        Properties.Resources.UnitToolTip,
        TrackerUnit.Device.Host,
        TrackerUnit.Device.SerialNumber,
        TrackerUnit.Device.Model,
        TrackerUnit.VideoPort);

      var statusActionLinkHelp = GetStatusActionLinkHelp();
      if (!string.IsNullOrEmpty(statusActionLinkHelp))
      {
        tooltipText = string.Format(
          System.Globalization.CultureInfo.InvariantCulture,
          "{0}\n\n{1}",
          statusActionLinkHelp,
          tooltipText);
      }

      toolTip.SetToolTip(pictureBox, tooltipText);
      toolTip.SetToolTip(nameLabel, tooltipText);
      toolTip.SetToolTip(statusLabel, tooltipText);
    }

    /// <summary>
    /// The name box takes focus first, so that leaving it later raises Validated, which commits the
    /// edit. The status line stays hidden until NameLabel_Validated shows it again.
    /// </summary>
    private void EnterEditMode()
    {
      nameLabel.Focus();
      nameLabel.BackColor = Color.White;
      nameLabel.ForeColor = SystemColors.GrayText;
      nameLabel.ReadOnly = false;
      nameLabel.SelectAll();
      statusLabel.Hide();
    }

    /// <summary>
    /// Remove is offered only for camera units.
    /// </summary>
    private void UnitControl_Load(object sender, EventArgs e)
    {
      nameLabel.Text = TrackerUnit.Name;

      removeToolStripMenuItem.Visible = TrackerUnit.TrackerUnitType == TrackerUnitType.Camera;

      UpdateControls();
    }

    /// <summary>
    /// Wired to the icon and the layout panel. Focusing the row raises Enter, which sets gotFocus
    /// and redraws.
    /// </summary>
    private void OnClick(object sender, EventArgs e)
    {
      Focus();
    }

    private void UnitControl_Enter(object sender, EventArgs e)
    {
      gotFocus = true;
      UpdateControls();
    }

    private void UnitControl_Leave(object sender, EventArgs e)
    {
      gotFocus = false;
      UpdateControls();
    }

    private void NameLabel_DoubleClick(object sender, EventArgs e)
    {
      EnterEditMode();
    }

    /// <summary>
    /// A blank or whitespace-only name reverts to the stored name without raising an event. Any
    /// other text is stored and reported, even when it is unchanged. In every case the box returns
    /// to read-only, loses its selection and the status line reappears.
    /// </summary>
    private void NameLabel_Validated(object sender, EventArgs e)
    {
      if (string.IsNullOrWhiteSpace(nameLabel.Text))
      {
        nameLabel.Text = TrackerUnit.Name;
      }
      else
      {
        TrackerUnit.Name = nameLabel.Text;
        OnUnitChanged?.Invoke(this, new EntityChangedEventArgs(true));
      }

      nameLabel.ReadOnly = true;
      nameLabel.Select(0, 0);
      statusLabel.Show();
      UpdateControls();
    }

    /// <summary>
    /// Enter and Escape are swallowed here so the text box does not act on them. NameLabel_KeyUp
    /// does the real handling.
    /// </summary>
    private void NameLabel_KeyDown(object sender, KeyEventArgs e)
    {
      isKeyDown = true;

      if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
      {
        e.Handled = true;
        e.SuppressKeyPress = true;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "ReSharper",
      "ConvertIfStatementToSwitchStatement",
      Justification =
        "Cylcomatic complexity increases drastically if we want to consider all switch cases, so in this instance, an if statement is a better option")]
    private void NameLabel_KeyUp(object sender, KeyEventArgs e)
    {
      // Enter or Escape moves focus to the next control, which triggers validation and so the
      // commit. Escape first restores the stored name, so the commit writes back the old name. F2
      // starts editing.
      if (isKeyDown)
      {
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
        {
          if (e.KeyCode == Keys.Escape)
            nameLabel.Text = TrackerUnit.Name;

          SelectNextControl(sender as Control, true, false, true, true);
          e.Handled = true;
          e.SuppressKeyPress = true;
        }

        if (e.KeyCode == Keys.F2)
          EnterEditMode();
      }

      isKeyDown = false;
    }

    /// <summary>
    /// Focusing the row first ends any rename in progress. NotConfigured starts calibration only if
    /// CanCalibrate still holds. AccessDenied and NoContact open a CreateUnitControl for this unit,
    /// passing true for AccessDenied. Its close and leave handlers are attached before the host is
    /// asked to show it.
    /// </summary>
    private void StatusLabel_Click(object sender, EventArgs e)
    {
      Focus();

      switch (deviceStatus)
      {
        case DeviceStatus.NotConfigured:
          if (CanCalibrate())
            OnBeginCalibration?.Invoke(this, EventArgs.Empty);
          break;
        case DeviceStatus.AccessDenied:
        case DeviceStatus.NoContact:
          var createUnitControl = new CreateUnitControl(
            TrackerUnit,
            deviceStatus == DeviceStatus.AccessDenied);
          createUnitControl.OnClose += CreateUnitControl_OnClose;
          createUnitControl.Leave += CreateUnitControl_Leave;
          OnShowChildControl?.Invoke(this, new ChildControlEventArgs(createUnitControl, 0));
          createUnitControl.Focus();
          break;
        case DeviceStatus.Unknown:
        case DeviceStatus.Starting:
        case DeviceStatus.Disabled:
        case DeviceStatus.Maintenance:
        case DeviceStatus.Idle:
        case DeviceStatus.Passive:
        case DeviceStatus.Active:
        case DeviceStatus.VideoOnly:
        case DeviceStatus.Error:
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Focus leaving the child panel only asks the host to hide it. Nothing is copied back to the
    /// unit.
    /// </summary>
    private void CreateUnitControl_Leave(object sender, EventArgs e)
    {
      var control = (CreateUnitControl)sender;
      OnHideChildControl?.Invoke(this, new ChildControlEventArgs(control));
    }

    /// <summary>
    /// The panel is hidden before its result is checked. On OK the device, video port, name and
    /// operator account are copied back. The status is reset to Unknown, so the next reported
    /// status is not dropped by UpdateStatus. The tooltip is refreshed explicitly because
    /// UpdateStatus returns early, without a redraw, when the status was already Unknown.
    /// </summary>
    private void CreateUnitControl_OnClose(object sender, DialogPanelCloseArgs e)
    {
      var control = (CreateUnitControl)sender;
      OnHideChildControl?.Invoke(this, new ChildControlEventArgs(control, 0));

      if (e.DialogResult == DialogResult.OK)
      {
        TrackerUnit.Device = control.TrackerUnit.Device;
        TrackerUnit.VideoPort = control.TrackerUnit.VideoPort;
        TrackerUnit.Name = control.TrackerUnit.Name;
        TrackerUnit.OperatorAccount = control.TrackerUnit.OperatorAccount;

        UpdateStatus(DeviceStatus.Unknown);
        UpdateToolTip();

        OnUnitChanged?.Invoke(this, new EntityChangedEventArgs(true));
      }

      Focus();
    }

    /// <summary>
    /// Turning on also clears maintenance mode. The status is set here directly, bypassing
    /// UpdateStatus. It becomes Disabled when off, and Unknown when on, until the device reports
    /// again.
    /// </summary>
    private void DisableToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (deviceStatus == DeviceStatus.Disabled || deviceStatus == DeviceStatus.Maintenance)
      {
        TrackerUnit.Enabled = true;
        TrackerUnit.IsMaintenance = false;
      }
      else
      {
        TrackerUnit.Enabled = false;
      }

      deviceStatus = TrackerUnit.Enabled ? DeviceStatus.Unknown : DeviceStatus.Disabled;
      statusLabel.Text = GetDeviceStatusText(deviceStatus);

      UpdateControls();

      // true is passed here, after dialog edits and after a rename, so each is saved.
      OnUnitChanged?.Invoke(this, new EntityChangedEventArgs(true));
    }

    /// <summary>
    /// Copies the address that TrackerUnitService computes for this unit as text.
    /// </summary>
    private void CopyDeviceAddressToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Clipboard.SetText(new TrackerUnitService().GetDeviceAddress(TrackerUnit).ToString());
    }

    /// <summary>
    /// Refreshes enablement before the menu is drawn and hides the name and icon tooltips so they
    /// do not cover the menu.
    /// </summary>
    private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      UpdateControls();
      toolTip.Hide(nameLabel);
      toolTip.Hide(pictureBox);

      Focus();
    }

    /// <summary>
    /// moreButton.Location is relative to the layout panel, which is docked at 0,0, so it converts
    /// directly through this control. With the designer values, (595, 10) plus a height of 25 opens
    /// the menu at (595, 35), just under the button.
    /// </summary>
    private void MoreButton_Click(object sender, EventArgs e)
    {
      UpdateControls();

      var pos = moreButton.Location;

      pos.Y += moreButton.Height;

      var screenPos = PointToScreen(pos);

      contextMenuStrip.Show(screenPos);
    }

    private void CalibrateToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OnBeginCalibration?.Invoke(this, EventArgs.Empty);
    }

    private void RemoveToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OnRemove?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The form is modal and disposed afterwards. Only a dirty form is tracked and reported as a
    /// change.
    /// </summary>
    private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      using var cameraSettingsForm = new CameraSettingsForm(TrackerUnit, FilterAreaList);
      cameraSettingsForm.ShowDialog();

      if (!cameraSettingsForm.IsDirty)
        return;

      TrackerFactory.Instance.TrackEvent("Camera Settings Changed");
      OnUnitChanged?.Invoke(this, new EntityChangedEventArgs(true));
    }

    /// <summary>
    /// Archives the unit's report directory. A failure is tracked and shown to the user together
    /// with the exception message.
    /// </summary>
    private void SaveCalibrationDiagnosticsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        TrackerFactory.Instance.TrackEvent("Save Calibration Report");

        var directoryName = CalibrationReportService.GetReportDirectory(TrackerUnit);

        ArchiveCreator.Create(directoryName, "CalibrationReport", true);
      }
      catch (Exception ex)
      {
        TrackerFactory.Instance.TrackError("Save Calibration Report Failed", ex);
        MessageBox.Show(
          @"Failed to save calibration report. " + ex.Message,
          Properties.Resources.ProductName);
      }
    }

    /// <summary>
    /// On Unix the path is passed to xdg-open with forward slashes and quotes. A failure is only
    /// tracked, and no message is shown.
    /// </summary>
    private void ViewConfigurationDiagnosticsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        TrackerFactory.Instance.TrackEvent("View Calibration Report");

        var report = CalibrationReportService.GetReport(TrackerUnit).FullName;
        // Without a Windows shell the desktop's opener shows the report.
        if (Environment.OSVersion.Platform == PlatformID.Unix)
          System.Diagnostics.Process.Start("xdg-open", "\"" + report.Replace('\\', '/') + "\"");
        else
          System.Diagnostics.Process.Start(report);
      }
      catch (Exception ex)
      {
        TrackerFactory.Instance.TrackError("View Calibration Report Failed", ex);
      }
    }

    #region Designer stuff

    /// <summary>
    /// The components container owns the context menu and the tooltip, so they are disposed here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

#pragma warning disable SA1005 // SingleLineCommentsMustBeginWithSingleSpace

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private DoubleBufferedTableLayoutPanel tableLayoutPanel;
    private PictureBox pictureBox;
    /// <summary>
    /// A read-only, borderless text box that acts as the name label until editing starts. Names are
    /// capped at 40 characters.
    /// </summary>
    private TextBox nameLabel;
    /// <summary>
    /// Its link area and styling are set per status by UpdateControls.
    /// </summary>
    private LinkLabel statusLabel;
    private ToolTip toolTip;
    private Button moreButton;
    private ContextMenuStrip contextMenuStrip;
    private ToolStripMenuItem disableToolStripMenuItem;
    private ToolStripMenuItem calibrateToolStripMenuItem;
    private ToolStripSeparator cameraSettingsToolStripSeparator1;
    private ToolStripSeparator cameraSettingsToolStripSeparator3;
    private ToolStripMenuItem removeToolStripMenuItem;
    private ToolStripSeparator cameraSettingsToolStripSeparator2;
    private ToolStripMenuItem saveDiagnosticsToolStripMenuItem;
    private ToolStripMenuItem viewDiagnosticsToolStripMenuItem;
    private ToolStripMenuItem cameraSettingsToolStripMenuItem;
    private ToolStripMenuItem copyDeviceAddressToolStripMenuItem;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      tableLayoutPanel = new DoubleBufferedTableLayoutPanel();
      contextMenuStrip = new ContextMenuStrip(components);
      calibrateToolStripMenuItem = new ToolStripMenuItem();
      cameraSettingsToolStripSeparator1 = new ToolStripSeparator();
      disableToolStripMenuItem = new ToolStripMenuItem();
      removeToolStripMenuItem = new ToolStripMenuItem();
      cameraSettingsToolStripSeparator2 = new ToolStripSeparator();
      copyDeviceAddressToolStripMenuItem = new ToolStripMenuItem();
      viewDiagnosticsToolStripMenuItem = new ToolStripMenuItem();
      saveDiagnosticsToolStripMenuItem = new ToolStripMenuItem();
      cameraSettingsToolStripSeparator3 = new ToolStripSeparator();
      cameraSettingsToolStripMenuItem = new ToolStripMenuItem();
      pictureBox = new PictureBox();
      moreButton = new Button();
      nameLabel = new TextBox();
      statusLabel = new LinkLabel();
      toolTip = new ToolTip(components);
      tableLayoutPanel.SuspendLayout();
      contextMenuStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)pictureBox).BeginInit();
      SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      tableLayoutPanel.AutoSize = true;
      tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tableLayoutPanel.BackColor = Color.Transparent;
      tableLayoutPanel.ColumnCount = 4;
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
      tableLayoutPanel.ContextMenuStrip = contextMenuStrip;
      tableLayoutPanel.Controls.Add(pictureBox, 0, 0);
      tableLayoutPanel.Controls.Add(moreButton, 3, 0);
      tableLayoutPanel.Controls.Add(nameLabel, 1, 0);
      tableLayoutPanel.Controls.Add(statusLabel, 1, 1);
      tableLayoutPanel.Dock = DockStyle.Fill;
      tableLayoutPanel.Location = new Point(0, 0);
      tableLayoutPanel.Name = "tableLayoutPanel";
      tableLayoutPanel.RowCount = 2;
      tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 21F));
      tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 19F));
      tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      tableLayoutPanel.Size = new Size(633, 45);
      tableLayoutPanel.TabIndex = 0;
      tableLayoutPanel.Click += OnClick;
      // 
      // contextMenuStrip
      // 
      contextMenuStrip.Items.AddRange(new ToolStripItem[] { calibrateToolStripMenuItem, cameraSettingsToolStripSeparator1, disableToolStripMenuItem, removeToolStripMenuItem, cameraSettingsToolStripSeparator2, copyDeviceAddressToolStripMenuItem, viewDiagnosticsToolStripMenuItem, saveDiagnosticsToolStripMenuItem, cameraSettingsToolStripSeparator3, cameraSettingsToolStripMenuItem });
      contextMenuStrip.Name = "contextMenuStrip";
      contextMenuStrip.Size = new Size(202, 176);
      contextMenuStrip.Opening += ContextMenuStrip_Opening;
      // 
      // calibrateToolStripMenuItem
      // 
      calibrateToolStripMenuItem.Image = Properties.Resources.Assistant_16x16;
      calibrateToolStripMenuItem.Name = "calibrateToolStripMenuItem";
      calibrateToolStripMenuItem.Size = new Size(201, 22);
      calibrateToolStripMenuItem.Text = "Configure";
      calibrateToolStripMenuItem.Click += CalibrateToolStripMenuItem_Click;
      // 
      // cameraSettingsToolStripSeparator1
      // 
      cameraSettingsToolStripSeparator1.Name = "cameraSettingsToolStripSeparator1";
      cameraSettingsToolStripSeparator1.Size = new Size(198, 6);
      // 
      // disableToolStripMenuItem
      // 
      disableToolStripMenuItem.Name = "disableToolStripMenuItem";
      disableToolStripMenuItem.Size = new Size(201, 22);
      disableToolStripMenuItem.Text = "Turn off";
      disableToolStripMenuItem.Click += DisableToolStripMenuItem_Click;
      // 
      // removeToolStripMenuItem
      // 
      removeToolStripMenuItem.Name = "removeToolStripMenuItem";
      removeToolStripMenuItem.Size = new Size(201, 22);
      removeToolStripMenuItem.Text = "Remove";
      removeToolStripMenuItem.Click += RemoveToolStripMenuItem_Click;
      // 
      // cameraSettingsToolStripSeparator2
      // 
      cameraSettingsToolStripSeparator2.Name = "cameraSettingsToolStripSeparator2";
      cameraSettingsToolStripSeparator2.Size = new Size(198, 6);
      // 
      // copyDeviceAddressToolStripMenuItem
      // 
      copyDeviceAddressToolStripMenuItem.Name = "copyDeviceAddressToolStripMenuItem";
      copyDeviceAddressToolStripMenuItem.Size = new Size(201, 22);
      copyDeviceAddressToolStripMenuItem.Text = "Copy device address";
      copyDeviceAddressToolStripMenuItem.Click += CopyDeviceAddressToolStripMenuItem_Click;
      // 
      // viewDiagnosticsToolStripMenuItem
      // 
      viewDiagnosticsToolStripMenuItem.Name = "viewDiagnosticsToolStripMenuItem";
      viewDiagnosticsToolStripMenuItem.Size = new Size(201, 22);
      viewDiagnosticsToolStripMenuItem.Text = "View calibration report";
      viewDiagnosticsToolStripMenuItem.Click += ViewConfigurationDiagnosticsToolStripMenuItem_Click;
      // 
      // saveDiagnosticsToolStripMenuItem
      // 
      saveDiagnosticsToolStripMenuItem.Name = "saveDiagnosticsToolStripMenuItem";
      saveDiagnosticsToolStripMenuItem.Size = new Size(201, 22);
      saveDiagnosticsToolStripMenuItem.Text = "Save calibration report...";
      saveDiagnosticsToolStripMenuItem.Click += SaveCalibrationDiagnosticsToolStripMenuItem_Click;
      // 
      // cameraSettingsToolStripSeparator3
      // 
      cameraSettingsToolStripSeparator3.Name = "cameraSettingsToolStripSeparator3";
      cameraSettingsToolStripSeparator3.Size = new Size(198, 6);
      // 
      // cameraSettingsToolStripMenuItem
      // 
      cameraSettingsToolStripMenuItem.Image = Properties.Resources.Settings_16x16;
      cameraSettingsToolStripMenuItem.Name = "cameraSettingsToolStripMenuItem";
      cameraSettingsToolStripMenuItem.Size = new Size(201, 22);
      cameraSettingsToolStripMenuItem.Text = "Camera settings";
      cameraSettingsToolStripMenuItem.Click += SettingsToolStripMenuItem_Click;
      // 
      // pictureBox
      // 
      pictureBox.Image = Properties.Resources.Camera_20x20;
      pictureBox.Location = new Point(10, 6);
      pictureBox.Margin = new Padding(10, 6, 10, 6);
      pictureBox.Name = "pictureBox";
      tableLayoutPanel.SetRowSpan(pictureBox, 2);
      pictureBox.Size = new Size(33, 33);
      pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
      pictureBox.TabIndex = 2;
      pictureBox.TabStop = false;
      pictureBox.Click += OnClick;
      // 
      // moreButton
      // 
      moreButton.FlatAppearance.BorderSize = 0;
      moreButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      moreButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      moreButton.FlatStyle = FlatStyle.Flat;
      moreButton.Image = Properties.Resources.More_16x16;
      moreButton.Location = new Point(595, 10);
      moreButton.Margin = new Padding(0, 10, 10, 10);
      moreButton.Name = "moreButton";
      tableLayoutPanel.SetRowSpan(moreButton, 2);
      moreButton.Size = new Size(28, 25);
      moreButton.TabIndex = 2;
      moreButton.UseVisualStyleBackColor = true;
      moreButton.Click += MoreButton_Click;
      // 
      // nameLabel
      // 
      nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      nameLabel.BackColor = Color.White;
      nameLabel.BorderStyle = BorderStyle.None;
      nameLabel.ContextMenuStrip = contextMenuStrip;
      nameLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
      nameLabel.ForeColor = SystemColors.GrayText;
      nameLabel.Location = new Point(56, 7);
      nameLabel.Margin = new Padding(3, 7, 3, 3);
      nameLabel.MaxLength = 40;
      nameLabel.Name = "nameLabel";
      nameLabel.ReadOnly = true;
      nameLabel.Size = new Size(536, 16);
      nameLabel.TabIndex = 0;
      nameLabel.TabStop = false;
      nameLabel.Text = "Name";
      nameLabel.DoubleClick += NameLabel_DoubleClick;
      nameLabel.KeyDown += NameLabel_KeyDown;
      nameLabel.KeyUp += NameLabel_KeyUp;
      nameLabel.Validated += NameLabel_Validated;
      // 
      // statusLabel
      // 
      statusLabel.AutoSize = true;
      statusLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      statusLabel.LinkBehavior = LinkBehavior.NeverUnderline;
      statusLabel.Location = new Point(53, 22);
      statusLabel.Margin = new Padding(0, 1, 3, 0);
      statusLabel.Name = "statusLabel";
      statusLabel.Size = new Size(58, 13);
      statusLabel.TabIndex = 4;
      statusLabel.TabStop = true;
      statusLabel.Text = "Unknown";
      statusLabel.Click += StatusLabel_Click;
      // 
      // toolTip
      // 
      toolTip.ForeColor = SystemColors.GrayText;
      // 
      // UnitControl
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = SystemColors.Window;
      Controls.Add(tableLayoutPanel);
      DoubleBuffered = true;
      Name = "UnitControl";
      Load += UnitControl_Load;
      Enter += UnitControl_Enter;
      Leave += UnitControl_Leave;
      tableLayoutPanel.ResumeLayout(false);
      tableLayoutPanel.PerformLayout();
      contextMenuStrip.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)pictureBox).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }
    #pragma warning restore SA1005 // SingleLineCommentsMustBeginWithSingleSpace
    #endregion
  }
}
