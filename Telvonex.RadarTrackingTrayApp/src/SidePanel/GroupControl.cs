/*
 * Shows one control group as a side-panel row with its priority, icon, editable name, status line,
 * expand button and menu. When the row is expanded, it asks its host through events to insert one
 * row per tracker unit, followed by a row for adding a unit. The host does the actual placement:
 * OnShowChildControl passes an index relative to this group, OnHideChildControl asks for a row to
 * be removed, and the begin/end events bracket an expand or collapse sequence. Selection moves
 * between the group row and its unit rows through the Enter handlers, and UpdateControls repaints
 * colours and icons from that state and from Status. The unit rows are built in the Load handler,
 * so members that iterate them expect Load to have run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Video;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Settings;
using Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit;
using Telvonex.RadarTrackingTrayApp.Util;
using Telvonex.RadarTrackingTrayApp.Properties;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Telvonex.ApplicationTracking;
using Point = System.Drawing.Point;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    public class GroupControl : TableLayoutRowControl
    {
        /// <summary>
        /// Unit rows in display order, with radars first when loaded. A row's position in this list
        /// is the index sent to the host when it is shown.
        /// </summary>
        private IList<UnitControl> unitControls;
        /// <summary>
        /// The unit row currently highlighted, or null. The Enter handlers never leave this set
        /// while isSelected is true.
        /// </summary>
        private UnitControl selectedUnitControl;
        [SuppressMessage("Usage", "CA2213:Disposable fields should be disposed", Justification = "Disposed via the base.Disposed event handler")]
        private CreateUnitControl createUnitControl;
        /// <summary>
        /// True between this control's Enter and Leave events. It only chooses between the focused
        /// and unfocused selection colours.
        /// </summary>
        private bool gotFocus;
        private bool isSelected;
        private bool isExpanded;
        /// <summary>
        /// Set in KeyDown so that KeyUp acts only on keys that were pressed while the name box had
        /// focus; a key released here after being pressed elsewhere is ignored.
        /// </summary>
        private bool isKeyDown;

        public event EventHandler<EntityChangedEventArgs> OnGroupChanged;
        public event EventHandler OnBeginCalibration;
        public event EventHandler OnRemove;
        public event EventHandler OnSelected;
        public event EventHandler OnExpandModeChanged;
        public event EventHandler<ChildControlEventArgs> OnShowChildControl;
        public event EventHandler<ChildControlEventArgs> OnHideChildControl;
        public event EventHandler OnBeginShowHideControlOperation;
        public event EventHandler OnEndShowHideControlOperation;
        /// <summary>
        /// Null after the parameterless constructor until the Load handler creates a default group.
        /// </summary>
        public ControlGroup ControlGroup { get; private set; }
        /// <summary>
        /// Handed to each unit row, both those built at load and those added later.
        /// </summary>
        public IList<FilterArea> FilterAreaList { get; private set; }
        public TrackerUnit SelectedTrackerUnit => selectedUnitControl?.TrackerUnit;

        /// <summary>
        /// Without a group, the Load handler creates a default group, expands the row and opens the
        /// name for editing.
        /// </summary>
        public GroupControl()
        {
            isExpanded = false;
            isSelected = false;
            InitializeComponent();
            Disposed += OnDisposed;
        }

        /// <summary>
        /// The control's Name is the group's Id text, the same as for a group created in Load.
        /// </summary>
        public GroupControl(ControlGroup controlGroup)
        {
            InitializeComponent();

            isSelected = false;
            isExpanded = false;
            ControlGroup = controlGroup;
            Name = controlGroup.Id.ToString();
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Setting the property before the window handle exists only stores the flag; the Load
        /// handler applies it later.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { SetExpandMode(value); }
        }

        private ControlGroupStatus Status { get; set; }

        /// <summary>
        /// Clears both the group-row highlight and any highlighted unit row. The early return
        /// covers the case where no unit row is selected.
        /// </summary>
        public void Unselect()
        {
            if (isSelected)
            {
                isSelected = false;
                UpdateControls();
            }
            if (SelectedTrackerUnit == null)
                return;

            selectedUnitControl.SetSelected(false);
            selectedUnitControl = null;
        }

        /// <summary>
        /// Finds the unit row for each device state by serial number and skips states that have no
        /// row. If two rows share a serial number, only the first one receives the status.
        /// </summary>
        public void UpdateStatus(ControlGroupStatus status, IList<DeviceState> deviceStates)
        {
            Status = status;
            statusLabel.Text = GetGroupStatusText(Status);
            UpdateControls();

            foreach (var deviceState in deviceStates)
            {
                var unitControl = unitControls.FirstOrDefault(uc => uc.TrackerUnit.Device.SerialNumber == deviceState.Id);

                if (unitControl == null)
                    continue;                   

                unitControl.UpdateStatus(deviceState.Status);

                // Non-radar units can be configured only with PTZ and once the group's first radar
                // is configured.
                if (unitControl.TrackerUnit.TrackerUnitType != TrackerUnitType.Radar)
                    unitControl.SetConfigurationEnabled(unitControl.TrackerUnit.IsPtzSupported && ControlGroup.RadarList.FirstOrDefault()?.IsConfigured == true);
            }
        }

        /// <summary>
        /// Stores the list for rows created later and pushes it to every existing row.
        /// </summary>
        public void UpdateFilterAreas(IList<FilterArea> filterAreaList)
        {
            FilterAreaList = filterAreaList;
            foreach (var unitControl in unitControls)
            {
                unitControl.FilterAreaList = filterAreaList;
            }
        }

        public void UpdatePriority()
        {
            priorityLabel.Text = ControlGroup.Priority.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Builds an Unknown state for every camera and radar, so the status text becomes empty and
        /// the icon returns to the default group image.
        /// </summary>
        public void ClearStatus()
        {
            var deviceStates = ControlGroup.CameraList.Concat(ControlGroup.RadarList).Select(unit => new DeviceState(unit.Device.SerialNumber, DeviceStatus.Unknown)).ToList();
            UpdateStatus(ControlGroupStatus.Unknown, deviceStates);
        }

        /// <summary>
        /// Unknown returns an empty string, so the label shows nothing at all. Any value not listed
        /// here is shown by its enum name after the prefix.
        /// </summary>
        private static string GetGroupStatusText(ControlGroupStatus status)
        {
            var statusText = "Status: ";
            switch (status)
            {
                case ControlGroupStatus.NotConfigured:
                    statusText += "Not configured";
                    break;
                case ControlGroupStatus.Starting:
                    statusText += "Starting...";
                    break;
                case ControlGroupStatus.Tracking:
                    statusText += "Tracking...";
                    break;
                case ControlGroupStatus.OffSchedule:
                    statusText += "Off duty";
                    break;
                case ControlGroupStatus.Error:
                    statusText += "Something is wrong";
                    break;
                case ControlGroupStatus.Unknown:
                    return string.Empty;
                default:
                    statusText += status.ToString();
                    break;
            }

            return statusText;
        }

        /// <summary>
        /// Radars are placed before cameras. The add-unit row starts in radar mode only when the
        /// group has no units, so an empty group's first unit defaults to a radar.
        /// </summary>
        private void CreateChildControls()
        {
            unitControls = new List<UnitControl>();

            foreach (var unit in ControlGroup.RadarList.Concat(ControlGroup.CameraList))
            {
                unitControls.Add(CreateNewUnitControl(unit));
            }

            createUnitControl = new CreateUnitControl(unitControls.Count == 0 ? TrackerUnitType.Radar : TrackerUnitType.Camera);
            createUnitControl.OnClose += CreateUnitControl_OnClose;
            createUnitControl.Enter += CreateUnitControl_Enter;
        }

        /// <summary>
        /// Configuration is always enabled for radars and never for cameras without PTZ. A PTZ
        /// camera follows the first radar's IsConfigured flag. A PTZ camera in a group with no
        /// radar keeps whatever default UnitControl has.
        /// </summary>
        private UnitControl CreateNewUnitControl(TrackerUnit unit)
        {
            var unitControl = new UnitControl(unit);

            if (unit.TrackerUnitType == TrackerUnitType.Radar)
                unitControl.SetConfigurationEnabled(true);
            else if (!unit.IsPtzSupported)
                unitControl.SetConfigurationEnabled(false);
            else if (ControlGroup.RadarList.Count > 0)
                unitControl.SetConfigurationEnabled(ControlGroup.RadarList.First().IsConfigured);

            unitControl.FilterAreaList = FilterAreaList;
            unitControl.Enter += UnitControl_Enter;
            unitControl.OnUnitChanged += UnitControl_OnUnitChanged;
            unitControl.OnBeginCalibration += UnitControl_OnBeginCalibration;
            unitControl.OnRemove += UnitControl_OnRemove;
            unitControl.OnShowChildControl += UnitControl_OnShowChildControl;
            unitControl.OnHideChildControl += UnitControl_OnHideChildControl;

            return unitControl;
        }

        private void UnitControl_OnUnitChanged(object sender, EntityChangedEventArgs e)
        {
            OnGroupChanged?.Invoke(this, e);
        }

        private void UnitControl_OnBeginCalibration(object sender, EventArgs e)
        {
            OnBeginCalibration?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the unit from the group's camera list and from the rows, moves focus back to the
        /// group row, then asks the host to drop the row and reports the change.
        /// </summary>
        private void UnitControl_OnRemove(object sender, EventArgs e)
        {
            var unitControl = (UnitControl)sender;
            var trackerUnit = unitControl.TrackerUnit;
            ControlGroup.CameraList.Remove(trackerUnit);
            unitControls.Remove(unitControl);
            Focus();
            OnHideChildControl?.Invoke(this, new ChildControlEventArgs(unitControl));
            OnGroupChanged?.Invoke(this, new EntityChangedEventArgs(true));
        }

        /// <summary>
        /// Converts a unit's child index into a group-relative index: the unit's position plus the
        /// child's index plus one. For example, child 0 of the unit at position 2 becomes 3.
        /// Requests are ignored while the group is collapsed.
        /// </summary>
        private void UnitControl_OnShowChildControl(object sender, ChildControlEventArgs e)
        {
            if (!isExpanded)
                return;

            var index = unitControls.IndexOf((UnitControl)sender);
            OnShowChildControl?.Invoke(this, new ChildControlEventArgs(e.Control, index + e.Index + 1));
        }

        private void UnitControl_OnHideChildControl(object sender, ChildControlEventArgs e)
        {
            OnHideChildControl?.Invoke(this, new ChildControlEventArgs(e.Control));
        }

        /// <summary>
        /// On OK, if a row already exists with the same serial number and video port, that row is
        /// only focused and nothing is added. Otherwise the unit joins the radar or camera list,
        /// gets a row and is reported. In every case the closed panel is hidden and replaced.
        /// </summary>
        private void CreateUnitControl_OnClose(object sender, DialogPanelCloseArgs e)
        {
            if (e.DialogResult == DialogResult.OK)
            {
                createUnitControl = (CreateUnitControl)sender;
                var trackerUnit = createUnitControl.TrackerUnit;

                var focusControl = unitControls.FirstOrDefault(t => t.TrackerUnit.Device.SerialNumber == trackerUnit.Device.SerialNumber && t.TrackerUnit.VideoPort == trackerUnit.VideoPort);
                if (focusControl != null)
                {
                    focusControl.Focus();
                }
                else
                {
                    if (trackerUnit.TrackerUnitType == TrackerUnitType.Radar)
                    {
                        // A new radar also sets the group's map from that radar and its
                        // calibration result.
                        ControlGroup.RadarList.Add(trackerUnit);
                        SetupNativeMap(trackerUnit, createUnitControl.IsRadarCalibrated, createUnitControl.RadarMapHeightInMeters);
                    }
                    else
                    {
                        ControlGroup.CameraList.Add(trackerUnit);
                    }

                    var newUnitControl = CreateNewUnitControl(createUnitControl.TrackerUnit);
                    unitControls.Add(newUnitControl);
                    if (isExpanded)
                    {
                        // The new row is last in the list, so its index equals the number of rows
                        // before it.
                        var index = unitControls.IndexOf(newUnitControl);
                        OnShowChildControl?.Invoke(this, new ChildControlEventArgs(newUnitControl, index));
                        newUnitControl.Focus();
                    }
                    OnGroupChanged?.Invoke(this, new EntityChangedEventArgs(true));
                }
            }

            OnHideChildControl?.Invoke(this, new ChildControlEventArgs((Control)sender));
            // The replacement panel is always in camera mode, whatever mode the closed one had.
            createUnitControl = new CreateUnitControl(TrackerUnitType.Camera);
            createUnitControl.OnClose += CreateUnitControl_OnClose;
            createUnitControl.Enter += CreateUnitControl_Enter;

            if (isExpanded)
                OnShowChildControl?.Invoke(this, new ChildControlEventArgs(createUnitControl, unitControls.Count));
        }

        /// <summary>
        /// Sizes the map to the radar's first video resolution, so that list must be non-empty or
        /// First throws. Scale is metres per map pixel: for example, a height of 50 m over 500 px
        /// gives 0.1. The radar's IsConfigured flag then drives whether PTZ cameras can be
        /// configured.
        /// </summary>
        private void SetupNativeMap(TrackerUnit radar, bool isRadarCalibrated, double mapHeightInMeters)
        {
            ControlGroup.Map = new Map
            {
                Width = radar.Device.VideoResolutionList.First().Width,
                Height = radar.Device.VideoResolutionList.First().Height,
            };

            ControlGroup.IsNativeMap = true;
            ControlGroup.Map.Scale = mapHeightInMeters / ControlGroup.Map.Height;
            radar.IsConfigured = isRadarCalibrated;
        }

        /// <summary>
        /// Repaints the row from isSelected, gotFocus, isExpanded and Status. It has to be called
        /// after any of these changes.
        /// </summary>
        private void UpdateControls()
        {
            if (isSelected)
            {
                BackColor = gotFocus ? TelvonexColors.Blue4 : TelvonexColors.Grey7;
                // While the name is being edited, its box stays white so the text is readable
                // against the selection colour.
                nameLabel.BackColor = nameLabel.ReadOnly ? (gotFocus ? TelvonexColors.Blue4 : TelvonexColors.Grey7) : Color.White;
            }
            else
            {
                // An unselected expanded group is tinted grey to set it apart from collapsed ones.
                BackColor = isExpanded ? TelvonexColors.Grey3 : Color.White;
                nameLabel.BackColor = isExpanded ? TelvonexColors.Grey3 : Color.White;
            }

            // Skipped while editing, so the grey edit text set in EnterEditMode is kept.
            if (nameLabel.ReadOnly)
                nameLabel.ForeColor = isSelected ? Color.White : TelvonexColors.Grey7;

            statusLabel.ForeColor = isSelected ? TelvonexColors.Grey2 : TelvonexColors.Grey6;
            priorityLabel.ForeColor = isSelected ? TelvonexColors.Grey2 : TelvonexColors.Grey6;
            switch (Status)
            {
                case ControlGroupStatus.Error:
                    pictureBox.Image = Resources.GroupError_24x24;
                    break;
                case ControlGroupStatus.NotConfigured:
                    pictureBox.Image = Resources.GroupWarning_24x24;
                    break;
                default:
                    pictureBox.Image = Resources.Group_24x24;
                    break;
            }
            // When selected, the status icon is recoloured to light tones to suit the dark
            // background.
            if (isSelected)
            {
                pictureBox.Image = pictureBox.Image.Colorize(TelvonexColors.Grey7, Color.White, 0.1f);
            }

            // When selected, the current image is recoloured white. When not selected, the
            // original resource is restored.
            moreButton.Image = isSelected ? moreButton.Image.Colorize(Color.White) : Resources.More_16x16;
            if (isExpanded)
            {
                expandButton.Image = isSelected ? Resources.Collapse_16x16.Colorize(Color.White) : Resources.Collapse_16x16.Colorize(TelvonexColors.Blue4);
            }
            else
            {
                expandButton.Image = isSelected ? Resources.Expand_16x16.Colorize(Color.White) : Resources.Expand_16x16;
            }
        }

        /// <summary>
        /// Makes the name editable and selects its text, and hides the status line.
        /// NameLabel_Validated reverses these changes.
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
        /// Sets the state of this control to expanded or collapsed
        /// </summary>
        /// <param name="expanded">True = this control is expanded, false = this control is collapsed</param>
        private void SetExpandMode(bool expanded)
        {
            // Before the handle is created only the flag is stored. The Load handler calls this
            // again once it can run.
            isExpanded = expanded;
            if (!Created)
                return;

            // The begin and end events wrap the whole run of show and hide events, plus the mode
            // change.
            OnBeginShowHideControlOperation?.Invoke(this, EventArgs.Empty);
            UpdateControls();

            if (isExpanded)
            {
                // Unit rows are shown at indexes 0 to n-1, and the add-unit row at n.
                for (var i = 0; i < unitControls.Count; i++)
                {
                    OnShowChildControl?.Invoke(this, new ChildControlEventArgs(unitControls[i], i));
                }

                OnShowChildControl?.Invoke(this, new ChildControlEventArgs(createUnitControl, unitControls.Count));
            }
            else
            {
                // Guards against collapsing before any unit rows have been built.
                if (unitControls != null)
                {
                    foreach (var unitControl in unitControls)
                    {
                        OnHideChildControl?.Invoke(this, new ChildControlEventArgs(unitControl));
                    }

                    OnHideChildControl?.Invoke(this, new ChildControlEventArgs(createUnitControl));
                }
            }

            OnExpandModeChanged?.Invoke(this, EventArgs.Empty);
            OnEndShowHideControlOperation?.Invoke(this, EventArgs.Empty);
        }

        #region Event handlers

        /// <summary>
        /// A control with no group gets a new default group, starts expanded, and enters name
        /// editing. BeginInvoke queues the edit so it runs only after this handler returns.
        /// </summary>
        private void GroupControl_Load(object sender, EventArgs e)
        {
            if (ControlGroup == null)
            {
                ControlGroup = new ControlGroup(Resources.DefaultGroupName);
                Name = ControlGroup.Id.ToString();
                isExpanded = true;
                BeginInvoke(new Action(EnterEditMode));
            }

            CreateChildControls();
            priorityLabel.Text = ControlGroup.Priority.ToString(CultureInfo.InvariantCulture);
            nameLabel.Text = ControlGroup.Name;
            statusLabel.Text = GetGroupStatusText(ControlGroupStatus.Unknown);
            // Applies the expand state now that the unit rows exist.
            SetExpandMode(isExpanded);
            UpdateControls();
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// The group row takes the selection from any unit row. OnSelected is raised only when the
        /// group was not already selected.
        /// </summary>
        private void GroupControl_Enter(object sender, EventArgs e)
        {
            gotFocus = true;
            if (selectedUnitControl != null)
            {
                selectedUnitControl.SetSelected(false);
                selectedUnitControl = null;
            }

            if (!isSelected)
            {
                isSelected = true;
                OnSelected?.Invoke(this, EventArgs.Empty);
            }
            UpdateControls();
        }

        private void GroupControl_Leave(object sender, EventArgs e)
        {
            gotFocus = false;
            UpdateControls();
        }

        /// <summary>
        /// Selection moves from the group row to the entered unit row. Unlike GroupControl_Enter,
        /// OnSelected is raised on every entry.
        /// </summary>
        private void UnitControl_Enter(object sender, EventArgs e)
        {
            if (isSelected)
            {
                isSelected = false;
                UpdateControls();
            }

            selectedUnitControl?.SetSelected(false);
            selectedUnitControl = sender as UnitControl;
            selectedUnitControl?.SetSelected(true);

            OnSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Entering the add-unit row selects the group only when neither the group nor any unit row
        /// is already selected.
        /// </summary>
        private void CreateUnitControl_Enter(object sender, EventArgs e)
        {
            if (isSelected || selectedUnitControl != null)
                return;

            isSelected = true;
            UpdateControls();
            OnSelected?.Invoke(this, EventArgs.Empty);
        }

        private void NameLabel_DoubleClick(object sender, EventArgs e)
        {
            EnterEditMode();
        }

        /// <summary>
        /// A blank or whitespace name reverts to the stored name. Any other text is stored and
        /// reported, even if it is unchanged.
        /// </summary>
        private void NameLabel_Validated(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(nameLabel.Text))
                nameLabel.Text = ControlGroup.Name;
            else
            {
                ControlGroup.Name = nameLabel.Text;
                OnGroupChanged?.Invoke(this, new EntityChangedEventArgs(true));
            }

            nameLabel.ReadOnly = true;
            nameLabel.Select(0, 0);
            statusLabel.Show();
            UpdateControls();
        }

        /// <summary>
        /// Return and Escape are marked handled here so the single-line box gets no key press for
        /// them; KeyUp then acts on them.
        /// </summary>
        private void NameLabel_KeyDown(object sender, KeyEventArgs e)
        {
            isKeyDown = true;

            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        [SuppressMessage("ReSharper", "ConvertIfStatementToSwitchStatement", Justification = "Cyclomatic complexity is to large if we deal with all cases in a switch statement")]
        private void NameLabel_KeyUp(object sender, KeyEventArgs e)
        {
            // Return or Escape moves focus onward, which triggers validation and ends editing.
            // Escape first restores the stored name, so validation commits the old name. F2 opens
            // editing.
            if (isKeyDown)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
                {
                    if (e.KeyCode == Keys.Escape)
                        nameLabel.Text = ControlGroup.Name;

                    // Arguments: move forward, do not limit to tab stops, include nested controls,
                    // and wrap around.
                    SelectNextControl((Control)sender, true, false, true, true);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (e.KeyCode == Keys.F2)
                {
                    EnterEditMode();
                }
            }

            isKeyDown = false;
        }

        private void ExpandButton_Click(object sender, EventArgs e)
        {
            // Focusing first selects the group row before it expands or collapses.
            Focus();
            SetExpandMode(!isExpanded);
        }

        /// <summary>
        /// The confirmation panel goes at index 0 of the group's child positions. It is hidden when
        /// it loses focus or when it closes.
        /// </summary>
        private void RemoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dialogPanelControl = new ConfirmActionControl("Really delete group?");
            dialogPanelControl.OnClose += ConfirmRemoveControl_OnClose;
            dialogPanelControl.Leave += ConfirmRemoveControl_Leave;
            OnShowChildControl?.Invoke(this, new ChildControlEventArgs(dialogPanelControl, 0));
            dialogPanelControl.Focus();
        }

        private void ConfirmRemoveControl_Leave(object sender, EventArgs e)
        {
            OnHideChildControl?.Invoke(this, new ChildControlEventArgs((Control)sender));
        }

        /// <summary>
        /// Only Yes removes the group. The row collapses first, so the host hides every unit row
        /// before OnRemove is raised.
        /// </summary>
        private void ConfirmRemoveControl_OnClose(object sender, DialogPanelCloseArgs e)
        {
            Focus();
            OnHideChildControl?.Invoke(this, new ChildControlEventArgs((Control)sender));
            if (e.DialogResult != DialogResult.Yes)
                return;

            SetExpandMode(false);
            OnRemove?.Invoke(this, EventArgs.Empty);
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Opens the menu just below the more button. PointToScreen converts the control-relative
        /// point into screen coordinates.
        /// </summary>
        private void MoreButton_Click(object sender, EventArgs e)
        {
            var p = moreButton.Location;
            p.Y += moreButton.Height;
            var location = PointToScreen(p);
            contextMenuStrip.Show(location);
        }

        /// <summary>
        /// Opens the settings dialog modally and reports a change only when the dialog marks itself
        /// dirty.
        /// </summary>
        private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var groupSettingsForm = new GroupSettingsForm(ControlGroup);
            groupSettingsForm.ShowDialog();

            if (!groupSettingsForm.IsDirty)
                return;

            TrackerFactory.Instance.TrackEvent("Group Settings Changed");
            OnGroupChanged?.Invoke(this, new EntityChangedEventArgs(true));
        }

        #endregion

        /// <summary>
        /// The add-unit panel does not belong to components, so it is disposed here.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            createUnitControl?.Dispose();
        }

        #region Windows Forms Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Designer fields. The table has five columns (priority, icon, name over status, expand,
        /// more) and two rows, with the name in the first row and the status in the second.
        /// </summary>
        private Label priorityLabel;
        private DoubleBufferedTableLayoutPanel tableLayoutPanel;
        private Label statusLabel;
        private PictureBox pictureBox;
        private TextBox nameLabel;
        private Button expandButton;
        private Button moreButton;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem groupSettingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the context menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            contextMenuStrip = new ContextMenuStrip(components);
            removeToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            groupSettingsToolStripMenuItem = new ToolStripMenuItem();
            tableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            moreButton = new Button();
            statusLabel = new Label();
            pictureBox = new PictureBox();
            nameLabel = new TextBox();
            expandButton = new Button();
            priorityLabel = new Label();
            contextMenuStrip.SuspendLayout();
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(pictureBox)).BeginInit();
            SuspendLayout();
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { removeToolStripMenuItem, toolStripSeparator2, groupSettingsToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new Size(175, 58);
            contextMenuStrip.Opening += ContextMenuStrip_Opening;
            // 
            // removeToolStripMenuItem
            // 
            removeToolStripMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            removeToolStripMenuItem.Size = new Size(174, 24);
            removeToolStripMenuItem.Text = "Delete group";
            removeToolStripMenuItem.Click += RemoveToolStripMenuItem_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(171, 6);
            // 
            // groupSettingsToolStripMenuItem
            // 
            groupSettingsToolStripMenuItem.Image = Resources.Settings_16x16;
            groupSettingsToolStripMenuItem.Name = "groupSettingsToolStripMenuItem";
            groupSettingsToolStripMenuItem.Size = new Size(174, 24);
            groupSettingsToolStripMenuItem.Text = "Group settings";
            groupSettingsToolStripMenuItem.Click += SettingsToolStripMenuItem_Click;
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel.BackColor = Color.Transparent;
            tableLayoutPanel.ColumnCount = 5;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 38F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            tableLayoutPanel.ContextMenuStrip = contextMenuStrip;
            tableLayoutPanel.Controls.Add(moreButton, 4, 0);
            tableLayoutPanel.Controls.Add(statusLabel, 2, 1);
            tableLayoutPanel.Controls.Add(pictureBox, 1, 0);
            tableLayoutPanel.Controls.Add(nameLabel, 2, 0);
            tableLayoutPanel.Controls.Add(expandButton, 3, 0);
            tableLayoutPanel.Controls.Add(priorityLabel, 0, 0);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 2;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 21F));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 19F));
            tableLayoutPanel.Size = new Size(633, 45);
            tableLayoutPanel.TabIndex = 0;
            tableLayoutPanel.MouseClick += OnMouseClick;
            // 
            // moreButton
            // 
            moreButton.FlatAppearance.BorderSize = 0;
            moreButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            moreButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            moreButton.FlatStyle = FlatStyle.Flat;
            moreButton.Image = Resources.More_16x16;
            moreButton.Location = new Point(598, 10);
            moreButton.Margin = new Padding(0, 10, 0, 10);
            moreButton.Name = "moreButton";
            tableLayoutPanel.SetRowSpan(moreButton, 2);
            moreButton.Size = new Size(20, 20);
            moreButton.TabIndex = 3;
            moreButton.UseVisualStyleBackColor = true;
            moreButton.Click += MoreButton_Click;
            // 
            // statusLabel
            // 
            statusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            statusLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            statusLabel.ForeColor = SystemColors.GrayText;
            statusLabel.Location = new Point(84, 22);
            statusLabel.Margin = new Padding(0, 1, 3, 9);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new Size(473, 14);
            statusLabel.TabIndex = 1;
            statusLabel.Text = "Status";
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            statusLabel.MouseClick += OnMouseClick;
            // 
            // pictureBox
            // 
            pictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictureBox.Image = Resources.Group_24x24;
            pictureBox.Location = new Point(48, 7);
            pictureBox.Margin = new Padding(10, 7, 5, 5);
            pictureBox.Name = "pictureBox";
            tableLayoutPanel.SetRowSpan(pictureBox, 2);
            pictureBox.Size = new Size(31, 33);
            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox.TabIndex = 2;
            pictureBox.TabStop = false;
            pictureBox.MouseClick += OnMouseClick;
            // 
            // nameLabel
            // 
            nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            nameLabel.BackColor = Color.White;
            nameLabel.BorderStyle = BorderStyle.None;
            nameLabel.ContextMenuStrip = contextMenuStrip;
            nameLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            nameLabel.ForeColor = SystemColors.GrayText;
            nameLabel.Location = new Point(87, 7);
            nameLabel.Margin = new Padding(3, 7, 3, 3);
            nameLabel.MaxLength = 40;
            nameLabel.Name = "nameLabel";
            nameLabel.ReadOnly = true;
            nameLabel.Size = new Size(470, 20);
            nameLabel.TabIndex = 0;
            nameLabel.TabStop = false;
            nameLabel.Text = "Name";
            nameLabel.DoubleClick += NameLabel_DoubleClick;
            nameLabel.KeyDown += NameLabel_KeyDown;
            nameLabel.KeyUp += NameLabel_KeyUp;
            nameLabel.Validated += NameLabel_Validated;
            // 
            // expandButton
            // 
            expandButton.FlatAppearance.BorderSize = 0;
            expandButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            expandButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            expandButton.FlatStyle = FlatStyle.Flat;
            expandButton.Image = Resources.Expand_16x16;
            expandButton.Location = new Point(560, 10);
            expandButton.Margin = new Padding(0, 10, 10, 0);
            expandButton.Name = "expandButton";
            tableLayoutPanel.SetRowSpan(expandButton, 2);
            expandButton.Size = new Size(28, 20);
            expandButton.TabIndex = 1;
            expandButton.UseVisualStyleBackColor = true;
            expandButton.Click += ExpandButton_Click;
            // 
            // priorityLabel
            // 
            priorityLabel.Anchor = AnchorStyles.None;
            priorityLabel.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            priorityLabel.ForeColor = SystemColors.GrayText;
            priorityLabel.Location = new Point(12, 15);
            priorityLabel.Margin = new Padding(7, 0, 0, 0);
            priorityLabel.Name = "priorityLabel";
            tableLayoutPanel.SetRowSpan(priorityLabel, 2);
            priorityLabel.Size = new Size(20, 14);
            priorityLabel.TabIndex = 4;
            priorityLabel.Text = "1";
            priorityLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // GroupControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            Controls.Add(tableLayoutPanel);
            DoubleBuffered = true;
            Name = "GroupControl";
            Load += GroupControl_Load;
            Enter += GroupControl_Enter;
            Leave += GroupControl_Leave;
            contextMenuStrip.ResumeLayout(false);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(pictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
