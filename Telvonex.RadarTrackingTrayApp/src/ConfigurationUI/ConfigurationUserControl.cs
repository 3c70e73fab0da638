/*
 * Shows the saved radar groups as rows in a scrolling one-column table on the left, with a video
 * view on the right and a floating map window for the selected row. Loading builds one
 * GroupControl per saved group. Each edit, removal or calibration step rebuilds the configuration
 * from the rows, saves it and raises OnGroupChanged. A connection object passed to
 * UpdateClientCommunication feeds device state and tracking data back to the rows and the map,
 * moving to the UI thread first. The selection, map, video and wizard fields are shared by most
 * handlers, and UpdateContentPanel reconciles them with the current selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Telvonex.ApplicationTracking;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Radar.Analytics;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTrackingTrayApp.Calibration;
using Telvonex.RadarTrackingTrayApp.Calibration.Steps;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls;
using Telvonex.RadarTrackingTrayApp.Persistence;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.SidePanel;
using Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit;
using Telvonex.RadarTrackingTrayApp.Util;
using Point = System.Drawing.Point;

namespace Telvonex.RadarTrackingTrayApp.ConfigurationUI
{
    [SuppressMessage("Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Legacy code, should be refactored to reduce complexity")]
    public partial class ConfigurationUserControl : UserControl
    {
        /// <summary>
        /// Created and loaded in the constructor. It supplies the configuration at Load and
        /// receives every save made by UpdateConfiguration.
        /// </summary>
        private readonly IPersistenceService persistenceService;
        /// <summary>
        /// Null until UpdateClientCommunication receives a connection. This control disposes it
        /// when UpdateClientCommunication is later called with null.
        /// </summary>
        private IClientCommunication clientCommunication;
        /// <summary>
        /// Drives UpdateContentPanel. Null means nothing is selected, which releases the map and
        /// the video.
        /// </summary>
        private GroupControl lastSelectedGroupControl;
        /// <summary>
        /// Tracks the single row that is expanded, so expanding another row, creating a group or
        /// unselecting can collapse it.
        /// </summary>
        private GroupControl expandedGroupControl;
        
        /// <summary>
        /// Created by ShowMap only when the selected group has a map. It is reused for later
        /// selections by reassigning its ControlGroup.
        /// </summary>
        private MapWindow mapWindow;
        /// <summary>
        /// Placeholder row, added only when no groups were saved and removed when the first group
        /// is created.
        /// </summary>
        private HelpControl helpControl;
        private VideoSplitView videoSplitView;
        /// <summary>
        /// Holds the calibration that is running. While it is set, map clicks do not send manual
        /// targets.
        /// </summary>
        private IWizard calibrationWizard;

        public ConfigurationUserControl()
        {
            // Parameters are loaded before InitializeComponent builds the child controls.
            persistenceService = new PersistenceService();
            persistenceService.LoadParameters();
            InitializeComponent();
            
            // Disable horizontal scroll, but keep vertical
            tableLayoutPanel.HorizontalScroll.Maximum = 0;
            // AutoScroll is switched off while the scroll bar settings change and back on
            // afterwards, so the table re-evaluates its scroll bars with a zero horizontal range.
            tableLayoutPanel.AutoScroll = false;
            tableLayoutPanel.VerticalScroll.Visible = false;
            tableLayoutPanel.AutoScroll = true;

            // Replaces the designer's Gold tool panel background with the application palette.
            toolsPanel.BackColor = TelvonexColors.Yellow4;
            showMapLinkLabel.LinkColor = TelvonexColors.Grey7;
            showMapLinkLabel.ActiveLinkColor = TelvonexColors.Grey8;
            showMapLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            
            toolTip.SetToolTip(settingsButton, Resources.TooltipSettingsButton);
            toolTip.SetToolTip(helpButton, Resources.TooltipHelpButton);
        }

        #region Events

        /// <summary>
        /// Subscribers to this and OnOpenHelp must attach before Load, because Load shows the tool
        /// panel and its buttons only for events that already have handlers.
        /// </summary>
        public event EventHandler OnOpenSettings;
        public event EventHandler OnOpenHelp;
        /// <summary>
        /// Raised after every save made through SaveAndNotifyServiceAboutGroupChanged, carrying the
        /// id of the affected group.
        /// </summary>
        public event EventHandler<GroupChangedEventArgs> OnGroupChanged;
        /// <summary>
        /// Raised when a calibration starts, before the wizard is created.
        /// </summary>
        public event EventHandler OnNeedUserSpace;

        #endregion
        
        public void UpdateClientCommunication(IClientCommunication communication)
        {
             // Null detaches and disposes the current connection and clears all shown status. Any
             // other value reloads parameters, clears status and subscribes to the new object.
             if (communication == null)
            {
                // UnSubscribe
                if (clientCommunication != null)
                {
                    // Unsubscribe from service events
                    clientCommunication.OnStateChanged -= ClientCommunication_OnStateChanged;
                    clientCommunication.OnTrackingDataChanged -= ClientCommunication_OnTrackingDataChanged;
                    clientCommunication.Dispose();
                    // The field is cleared, so later map clicks are ignored until a new connection
                    // arrives.
                    clientCommunication = null;
                }

                // Reset device status indicators
                foreach (GroupControl groupControl in tableLayoutPanel.Controls.OfType<GroupControl>())
                {
                    // Only direct GroupControl rows are cleared; child unit rows are skipped by
                    // OfType.
                    groupControl.ClearStatus();
                }

                // Remove radar tracking data
                if (mapWindow != null)
                {
                    // Leaves the map without data from the closed connection.
                    mapWindow.TrackingData = null;
                }
            }
            else if (communication != null)
            {
                // Parameters are reloaded on each new connection, so changes made since
                // construction are picked up.
                persistenceService.LoadParameters();

                // Reset device status indicators
                foreach (GroupControl groupControl in tableLayoutPanel.Controls.OfType<GroupControl>())
                {
                    groupControl.ClearStatus();
                }

                // Set new communication object
                clientCommunication = communication;
                // Subscribe to service events
                clientCommunication.OnStateChanged += ClientCommunication_OnStateChanged;
                // These events can arrive off the UI thread. Both handlers marshal back with
                // BeginInvoke.
                clientCommunication.OnTrackingDataChanged += ClientCommunication_OnTrackingDataChanged;
            }
        }

        /// <summary>
        /// Public entry that re-runs the selection, map and video reconciliation.
        /// </summary>
        public void RefreshContent()
        {
            UpdateContentPanel();
        }

        #region Methods

        /// <summary>
        /// Builds a fresh TrackerConfiguration from the current rows rather than editing a stored
        /// one. That makes the table the source of truth for every save, including the save on form
        /// close.
        /// </summary>
        private void UpdateConfiguration()
        {
            TrackerConfiguration trackerConfiguration = new TrackerConfiguration();
            // A row without a ControlGroup has a null key and sorts first, but it is skipped below
            // and never saved.
            var orderedControlGroups = tableLayoutPanel.Controls.OfType<GroupControl>().OrderBy(g => g.ControlGroup?.Priority);
            foreach (GroupControl groupControl in orderedControlGroups)
            {
                ControlGroup controlGroup = groupControl.ControlGroup;
                if (controlGroup != null)
                {
                    trackerConfiguration.ControlGroups.Add(controlGroup);
                }
            }

            // Reorders the list by Priority before saving, so the file order follows priority
            // however the list was filled.
            trackerConfiguration.ControlGroups = trackerConfiguration.ControlGroups.OrderBy(c => c.Priority).ToList();
            persistenceService.SaveConfiguration(trackerConfiguration);
            // After saving, the table's row order is brought in line with the same priorities.
            UpdateChildIndexByPriority();

            // The calibration report index receives the same configuration that was just saved.
            CalibrationReportService.UpdateReportIndex(trackerConfiguration);
        }

        private void SaveAndNotifyServiceAboutGroupChanged(Guid id)
        {
            // The save happens before listeners are notified, so handlers of OnGroupChanged see
            // the stored configuration.
            UpdateConfiguration();
            OnGroupChanged?.Invoke(this, new GroupChangedEventArgs(id));
        }

        private void InsertGroup(GroupControl groupControl)
        {
            // Wires the nine row events to this control. The row is then appended as the last
            // child of the table.
            groupControl.OnSelected += GroupControl_OnSelected;
            groupControl.OnGroupChanged += GroupControl_OnGroupChanged;
            groupControl.OnBeginCalibration += GroupControl_OnBeginCalibration;
            groupControl.OnRemove += GroupControl_OnRemove;
            groupControl.OnExpandModeChanged += GroupControl_OnExpandModeChanged;
            groupControl.OnShowChildControl += GroupControl_OnShowChildControl;
            groupControl.OnHideChildControl += GroupControl_OnHideChildControl;
            groupControl.OnBeginShowHideControlOperation += GroupControl_OnBeginShowHideControlOperation;
            groupControl.OnEndShowHideControlOperation += GroupControl_OnEndShowHideControlOperation;
            tableLayoutPanel.Controls.Add(groupControl);
        }

        private void UpdateContentPanel()
        {
            // With no selection, the video is unloaded and disposed and the map window is closed
            // and disposed. Both are rebuilt on the next selection.
            if (lastSelectedGroupControl == null)
            {
                // Unload and dispose videos
                if (videoSplitView != null)
                {
                    // Unload runs before Dispose so the loaded videos are released first.
                    videoSplitView.Unload();
                    videoSplitView?.Dispose();
                    videoSplitView = null;
                }

                if (mapWindow != null)
                {
                    mapWindow.OnHideMap -= MapWindow_OnHideMap; // else closing only hides it
                    mapWindow.Close();
                    mapWindow?.Dispose();
                    mapWindow = null;
                }
                return;
            }

            // The video released above is made again for the next selected group.
            if (videoSplitView == null)
            {
                // Recreates the view released by an earlier empty selection.
                CreateVideoSplitView();
            }

            // The map is reconciled before videos load, so it follows the new selection even when
            // the video list is empty.
            ShowMap();
            // A selected unit takes precedence. For example, selecting one camera loads a list of
            // just that unit, while selecting no unit loads every camera in the group's
            // CameraList.
            if (lastSelectedGroupControl.SelectedTrackerUnit != null)
            {
                videoSplitView.LoadVideo(new List<TrackerUnit> { lastSelectedGroupControl.SelectedTrackerUnit });
            }
            else
            {
                videoSplitView.LoadVideo(lastSelectedGroupControl.ControlGroup.CameraList);
            }
        }

        /// <summary>
        /// Called once from Load and again whenever UpdateContentPanel finds the view released.
        /// </summary>
        private void CreateVideoSplitView()
        {
            videoSplitView = new VideoSplitView();
            videoSplitView.Dock = DockStyle.Fill;
            // Load sets Panel2's palette color before its first call here, so the view takes that
            // color.
            videoSplitView.BackColor = splitContainer.Panel2.BackColor;
            splitContainer.Panel2.Controls.Add(videoSplitView);
        }

        /// <summary>
        /// Updates the index of the child which affect the order from first to last in the tab order.
        /// </summary>
        /// <remarks>Fixes the cutting off target selection when scrolling</remarks>
        private void UpdateChildIndexByPriority()
        {
            // Order radars and cameras independently by priority. 
            List<Control> controlGroups = GetControlHierarchy(tableLayoutPanel)
                .Where(q => q is GroupControl || q is UnitControl || q is CreateUnitControl)
                .ToList();

            // Unit and create-unit rows, which appear in the table beneath an expanded group.
            List<Control> unitControls = controlGroups.FindAll(q => q is UnitControl || q is CreateUnitControl);

            // Smallest table index among the unit rows, or -1 when none are shown. For example,
            // with group rows at 0 and 1 and units at 2 and 3, this gives 2.
            int minUnitIndex = unitControls.Count > 0 ? unitControls.Min(c => tableLayoutPanel.Controls.GetChildIndex(c)) : -1;
            GroupControl parentGroupControlOfFirstUnitControl = null;
            if (minUnitIndex != -1)
            {
                // Takes the filtered-list entry just before that index as the owning group, or
                // null when it is not a GroupControl. In the example above, entry 1 is the second
                // group.
                parentGroupControlOfFirstUnitControl = controlGroups.ElementAt(minUnitIndex - 1) as GroupControl;
            }

            // Groups are renumbered 0, 1, 2 in priority order. indexToUnitControl remembers where
            // the owning group ends up.
            int i = 0;
            int indexToUnitControl = 0;
            foreach (GroupControl groupControl in controlGroups.OfType<GroupControl>().OrderBy(v => v.ControlGroup?.Priority))
            {
                Guid? groupIdOfParent = parentGroupControlOfFirstUnitControl?.ControlGroup?.Id;
                Guid? groupId = groupControl.ControlGroup?.Id;
                // HasValue is required because two null Guid? values compare equal. Without it, a
                // row with no ControlGroup would match when no owning group exists.
                if (groupIdOfParent.HasValue && groupIdOfParent == groupId)
                {
                    indexToUnitControl = i;
                }
                tableLayoutPanel.Controls.SetChildIndex(groupControl, i++);
            }

            // With no unit rows, renumbering the groups is all that is needed.
            if (unitControls.Count == 0) return;

            foreach (Control unitControl in unitControls)
            {
                // Pre-increment places the units right after their group. If the group lands at 0,
                // units go to 1, 2 and so on, in the order they were found.
                tableLayoutPanel.Controls.SetChildIndex(unitControl, ++indexToUnitControl);
            }
        }

        /// <summary>
        /// Breadth-first walk that yields the root first, then every descendant level by level. It
        /// is lazy, so callers materialize it before changing the tree.
        /// </summary>
        private static IEnumerable<Control> GetControlHierarchy(Control root)
        {
            Queue<Control> queue = new Queue<Control>();
            queue.Enqueue(root);
            do
            {
                Control control = queue.Dequeue();
                yield return control;
                foreach (Control child in control.Controls.OfType<Control>())
                    queue.Enqueue(child);
            }
            while (queue.Count > 0);
        }

        /// <summary>
        /// Requires a selected row. Same group: refreshes zones and the open-map buttons. Group
        /// with a map: creates or reuses the window. Group without a map: closes any window.
        /// </summary>
        private void ShowMap()
        {
            // Recreate map if it's not the same as the current control group
            if (mapWindow != null && mapWindow.ControlGroup == lastSelectedGroupControl.ControlGroup)
            {
                UpdateMapFilterAreas();
                // The open-map button and link show only while the window is hidden.
                ShowOpenMapControls(!mapWindow.Visible);
                return;
            }

            if (lastSelectedGroupControl.ControlGroup.Map != null)
            {
                if (mapWindow == null)
                {
                    mapWindow = new MapWindow(lastSelectedGroupControl.ControlGroup);
                    // Shown with this control as owner. Handlers are attached right after.
                    mapWindow.Show(this);
                    mapWindow.OnMapClick += MapWindow_OnMapClick;
                    mapWindow.OnHideMap += MapWindow_OnHideMap;

                    // Panel2 lies at (321, 0) with the designer's 320 splitter distance and 1
                    // pixel splitter. The window's corner therefore goes to (341, 20) in this
                    // control's coordinates, converted to screen.
                    Point locationOnScreen = splitContainer.Panel2.Location;
                    locationOnScreen.Offset(20, 20);
                    mapWindow.Location = this.PointToScreen(locationOnScreen); // Bottom left corner of panel at the same location as main form
                }

                // A reused window is switched to the newly selected group before its zones are
                // recomputed.
                mapWindow.ControlGroup = lastSelectedGroupControl.ControlGroup;
                UpdateMapFilterAreas();

                ShowOpenMapControls(!mapWindow.Visible);
                return;
            }

            // The selected group has no map, so an existing window is closed and the open-map
            // controls are hidden.
            if (mapWindow != null)
            {
                mapWindow.OnHideMap -= MapWindow_OnHideMap; // else closing only hides it
                mapWindow.Close();
                mapWindow = null;
                ShowOpenMapControls(false);
            }
        }

        /// <summary>
        /// Computes two lists for the map: alarm zones to draw and include zones. Both stay null
        /// when the row has no filter areas. This requires mapWindow to be set.
        /// </summary>
        private void UpdateMapFilterAreas()
        {
            List<FilterArea> alarmZoneList = null;
            IList<FilterArea> includeZoneList = null;
            if (lastSelectedGroupControl.FilterAreaList != null)
            {
                IList<FilterArea> filterAreaList = lastSelectedGroupControl.FilterAreaList;
                alarmZoneList = filterAreaList.Where(f => f.Type == FilterAreaType.AlarmZone).ToList();
                FilterArea selectedFilterArea = null;

                if (lastSelectedGroupControl.SelectedTrackerUnit != null)
                {
                    TrackerUnit trackerUnit = lastSelectedGroupControl.SelectedTrackerUnit;
                    // A unit in maintenance, such as one being calibrated, shows no zones at all.
                    if (trackerUnit.IsMaintenance)
                    {
                        mapWindow.UpdateFilterAreas(null, null);
                        return;
                    }

                    if (trackerUnit.Enabled && trackerUnit.TrackingSettings != null && trackerUnit.TrackingSettings.UseScenario)
                    {
                        // Add or modify scenario
                        int? trackZoneId = trackerUnit.TrackingSettings.Scenario?.Id;
                        // With no scenario the id is null and no area matches, so only alarm zones
                        // are drawn.
                        FilterArea filterArea = filterAreaList.FirstOrDefault(f => f.Id == trackZoneId);
                        if (filterArea != null)
                        {
                            selectedFilterArea = filterArea;
                            // Example: areas alarm 1, masking 2 and masking 3, with scenario 2 and
                            // OnlyOneScenario false. The alarm list becomes [1, 2] and the include
                            // list [3].
                            if (!trackerUnit.TrackingSettings.OnlyOneScenario)
                            {
                                // Add masked zones that are used with scenarios
                                includeZoneList = filterAreaList.Where(f => f.Id != trackZoneId && f.Type == FilterAreaType.MaskingZone).ToList();
                            }
                        }
                    }
                }

                // Add selected scenario or only alarm zones
                if (selectedFilterArea != null)
                {
                    alarmZoneList.Add(selectedFilterArea);
                }
                else if (lastSelectedGroupControl.ControlGroup.OnlyTrackOnAlarm)
                {
                    // Without a scenario, a group that only tracks on alarm also draws its masking
                    // zones in the alarm list.
                    alarmZoneList.AddRange(filterAreaList.Where(f => f.Type == FilterAreaType.MaskingZone));
                }
            }
            
            mapWindow.UpdateFilterAreas(alarmZoneList, includeZoneList);
        }

        private void UnselectGroupControl()
        {
            // The wizard ends, the expanded row collapses and focus moves to the create button,
            // even when nothing is selected.
            calibrationWizard?.End();

            if (expandedGroupControl != null)
            {
                expandedGroupControl.IsExpanded = false;
            }

            createGroupButton.Focus();

            if (lastSelectedGroupControl == null) return;

            lastSelectedGroupControl.Unselect();
            lastSelectedGroupControl = null;

            // With the selection now null, this releases the video and closes the map.
            UpdateContentPanel();
        }

        /// <summary>
        /// Sends the manual target to the service.
        /// </summary>
        private void UpdateManualTarget(ControlGroup controlGroup, string id, MapPoint mapPoint)
        {
            // Each manual target expires one minute after it is sent.
            TimeSpan timeToLive = TimeSpan.FromMinutes(1);

            // The key is the group id's string followed by the target name, for example the id
            // then "target1".
            string variable = controlGroup.Id + id;
            // A null point sends null as the value, which is how a right-click reaches the
            // service.
            Target target = mapPoint == null ? null : new Target(controlGroup.Id, id, mapPoint, timeToLive);
            // Callers must ensure a connection exists. MapWindow_OnMapClick checks this before
            // calling.
            clientCommunication.SetValue(variable, target);
        }

        private void ShowOpenMapControls(bool show)
        {
            // The button and the link are always shown or hidden together.
            showMapButton.Visible = show;
            showMapLinkLabel.Visible = show;
        }

        #endregion

        #region Control events
        
        private void ConfigurationUserControl_Load(object sender, EventArgs e)
        {
            // Only a Form that is the direct parent is hooked. Inside another container, closing
            // does not run the save in Parent_Closing.
            var form = this.Parent as System.Windows.Forms.Form;
            if (form != null)
            {
                form.Closing += Parent_Closing;
            }

            createGroupButton.ApplyDefaultStyles();
            splitContainer.Panel2.BackColor = TelvonexColors.Grey3;

            // Panel2's color is set before this call so the new view copies it.
            CreateVideoSplitView();
            
            TrackerConfiguration trackerConfiguration = persistenceService.LoadConfiguration();
            int i = 0;
            // Rows are created in saved order, and each index is set explicitly so the table
            // matches that order.
            foreach (GroupControl groupControl in trackerConfiguration.ControlGroups.Select(controlGroup => new GroupControl(controlGroup)))
            {
                InsertGroup(groupControl);
                tableLayoutPanel.Controls.SetChildIndex(groupControl, i++);
            }

            // The placeholder appears only for an empty saved configuration.
            // CreateGroupButton_Click removes it.
            if (trackerConfiguration.ControlGroups.Count == 0)
            {
                helpControl = new HelpControl();
                tableLayoutPanel.Controls.Add(helpControl);
            }

            createGroupButton.Focus();

            // Focus the first group panel
            if (tableLayoutPanel.Controls.Count > 0)
            {
                // Focuses the first row, which is the placeholder when no groups exist.
                tableLayoutPanel.Controls[0].Focus();
            }

            // Visibility depends on the handlers attached at this moment. Handlers added later do
            // not reveal the buttons.
            toolsPanel.Visible = OnOpenSettings != null || OnOpenHelp != null;
            settingsButton.Visible = OnOpenSettings != null;
            helpButton.Visible = OnOpenHelp != null;
        }

        private void Parent_Closing(object sender, CancelEventArgs e)
        {
            ((System.Windows.Forms.Form)this.Parent).Closing -= Parent_Closing;

            // Save configuration. Only thrown when user try to close main window.
            try
            {
                // The save runs on every close attempt, even if a later handler cancels the close.
                UpdateConfiguration();
            }
            catch (Exception ex)
            {
                // Failures are tracked and swallowed, so a failed save never blocks the window
                // from closing.
                TrackerFactory.Instance.TrackError("Save Configuration Failed", ex);
            }
        }

        private void GroupControl_OnSelected(object sender, EventArgs e)
        {
            // Any running calibration ends before the selection changes. Selecting the same row
            // again still refreshes the content panel.
            calibrationWizard?.End();

            if (sender != lastSelectedGroupControl)
            {
                lastSelectedGroupControl?.Unselect();
                lastSelectedGroupControl = (GroupControl)sender;
            }
            UpdateContentPanel();
        }

        private void GroupControl_OnGroupChanged(object sender, EntityChangedEventArgs e)
        {
            GroupControl groupControl = (GroupControl)sender;
            // There could be a new priority asigned
            groupControl.UpdatePriority();
            
            if (mapWindow != null)
            {
                // The map takes the changed group. UpdateContentPanel then reassigns it when the
                // selected row holds another group.
                mapWindow.ControlGroup = groupControl.ControlGroup;
            }

            UpdateContentPanel();

            // Only changes flagged as requiring a restart are saved and announced here. Other
            // edits are stored by a later save or on close.
            if (e.RequireRestart)
            {
                SaveAndNotifyServiceAboutGroupChanged(groupControl.ControlGroup.Id);
            }
        }

        private void GroupControl_OnBeginCalibration(object sender, EventArgs e)
        {
            GroupControl groupControl = (GroupControl)sender;
            TrackerUnit trackerUnit = groupControl.SelectedTrackerUnit;

            // Calibration for the same unit is already running, so the map is just revealed again.
            if (calibrationWizard != null && calibrationWizard.TrackerUnit == trackerUnit)
            {
                mapWindow.Visible = true;
                ShowOpenMapControls(false);
                return;
            }

            // Maintenance is saved before the map is shown. UpdateMapFilterAreas then draws no
            // zones for this unit while it is calibrated.
            trackerUnit.IsMaintenance = true;
            SaveAndNotifyServiceAboutGroupChanged(groupControl.ControlGroup.Id);
            OnNeedUserSpace?.Invoke(this, EventArgs.Empty);

            // A wizard for a different unit is ended before it is replaced.
            calibrationWizard?.End();

            if (trackerUnit.TrackerUnitType == TrackerUnitType.Radar)
            {
                TrackerFactory.Instance.TrackEvent("Started Radar Calibration");
                ShowMap();
                calibrationWizard = new RadarWizard(groupControl.ControlGroup, trackerUnit, mapWindow);
            }
            else
            {
                TrackerFactory.Instance.TrackEvent("Started Camera Calibration");
                ShowMap();
                // The camera wizard uses the first video panel, which holds the selected unit's
                // video.
                calibrationWizard = new CameraWizard(trackerUnit, mapWindow, videoSplitView.GetVideoPanel(0));
            }
            
            // CalibrationWizard_OnFinish clears maintenance, saves, and disposes the wizard.
            calibrationWizard.OnFinish += CalibrationWizard_OnFinish;
            calibrationWizard.Start();
        }

        private void GroupControl_OnRemove(object sender, EventArgs e)
        {
            GroupControl groupControl = (GroupControl)sender;
            // The row leaves the table before saving, so UpdateConfiguration omits its group.
            tableLayoutPanel.Controls.Remove(groupControl);
            // When the selected row or the last row is gone nothing can stay selected, so the map
            // and video are released.
            if (tableLayoutPanel.Controls.Count == 0 || groupControl == lastSelectedGroupControl)
            {
                // Removing the selected row or the last row leaves nothing to show, so the
                // selection, map and video are released.
                UnselectGroupControl();
            }

            SaveAndNotifyServiceAboutGroupChanged(groupControl.ControlGroup.Id);
            // Disposed only after the save, which still reads the group id from it.
            groupControl.Dispose();
        }

        private void GroupControl_OnExpandModeChanged(object sender, EventArgs e)
        {
            GroupControl groupControl = (GroupControl)sender;
            // Only one row stays expanded. The new row is recorded after the previous one is
            // collapsed.
            if (groupControl.IsExpanded)
            {
                if (expandedGroupControl != null)
                {
                    expandedGroupControl.IsExpanded = false;
                }
                expandedGroupControl = groupControl;
            }
            else
            {
                expandedGroupControl = null;
            }
        }

        private void GroupControl_OnShowChildControl(object sender, ChildControlEventArgs e)
        {
            int indexOf = tableLayoutPanel.Controls.IndexOf((Control)sender);
            tableLayoutPanel.Controls.Add(e.Control);
            
            // Places the child right after its row, offset by e.Index. A row at 2 with Index 1
            // gives 4; with Index -1 the child goes to 3.
            int childIndex = indexOf + 1 + (e.Index != -1 ? e.Index : 0);
            tableLayoutPanel.Controls.SetChildIndex(e.Control, childIndex);

            foreach (Control c in tableLayoutPanel.Controls)
            {
                // Tab order is reset to the table order, so tabbing follows the visible rows.
                c.TabIndex = tableLayoutPanel.Controls.GetChildIndex(c); 
            }
        }

        private void GroupControl_OnHideChildControl(object sender, ChildControlEventArgs e)
        {
            tableLayoutPanel.Controls.Remove(e.Control);
        }

        private void GroupControl_OnBeginShowHideControlOperation(object sender, EventArgs e)
        {
            // Stop changes in the layout table during add/remove child controls.
            // And will resume until the operation is done.
            tableLayoutPanel.SuspendLayout();
        }

        private void GroupControl_OnEndShowHideControlOperation(object sender, EventArgs e)
        {
            // Apply changes in the layout table after add/remove child controls.
            tableLayoutPanel.ResumeLayout();

            // Reset table auto scroll position during add/remove child controls.
            tableLayoutPanel.AutoScroll = false;
            // Toggling AutoScroll resets the scroll position after rows were added or removed.
            tableLayoutPanel.AutoScroll = true;

            foreach (Control control in tableLayoutPanel.Controls)
            {
                // Each row lays itself out again after the batch resumes.
                control.PerformLayout();
            }
        }

        private void CalibrationWizard_OnFinish(object sender, EventArgs e)
        {
            // A report is written only for a completed calibration. Report errors are tracked and
            // do not stop the cleanup below.
            if (calibrationWizard.IsComplete)
            {
                try
                {
                    CalibrationReportService.CreateReport(lastSelectedGroupControl.SelectedTrackerUnit, calibrationWizard.CalibrationStepsInfo);
                }
                catch (Exception ex)
                {
                    TrackerFactory.Instance.TrackError("Create Calibration Report Failed", ex);
                }
            }
            
            // Maintenance is cleared on the wizard's own unit, then saved and announced for the
            // selected row's group.
            calibrationWizard.TrackerUnit.IsMaintenance = false;
            SaveAndNotifyServiceAboutGroupChanged(lastSelectedGroupControl.ControlGroup.Id);
            calibrationWizard.OnFinish -= CalibrationWizard_OnFinish;
            ((IDisposable)calibrationWizard).Dispose();
            // The handler is removed and the wizard disposed and cleared, so a new calibration can
            // start.
            calibrationWizard = null;
        }

        private void CreateGroupButton_Click(object sender, EventArgs e)
        {
            // Any expanded row collapses before the new row is added.
            if (expandedGroupControl != null)
            {
                expandedGroupControl.IsExpanded = false;
            }

            if (helpControl != null)
            {
                tableLayoutPanel.Controls.Remove(helpControl);
                helpControl.Dispose();
                helpControl = null;
            }
            // The new empty row is appended at the end. Its group is saved by a later change,
            // removal or close.
            GroupControl groupControl = new GroupControl();
            InsertGroup(groupControl);
            groupControl.Focus();
        }

        private void ClientCommunication_OnStateChanged(object sender, StateChangedEventArgs e)
        {
            // Off the UI thread, the call is re-queued with BeginInvoke without waiting, and
            // handled again on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<StateChangedEventArgs>(ClientCommunication_OnStateChanged), sender, e);
                return;
            }
            // Rows are found by control Name, matched against the group id's string. The search
            // covers direct children only.
            var matching = tableLayoutPanel.Controls.Find(e.ControlGroupId.ToString(), false);
            if (matching.Length == 0) return;

            GroupControl groupControl = (GroupControl)matching[0];
            groupControl.UpdateStatus(e.ControlGroupStatus, e.DeviceStates);

            // Without property states, only the status is updated.
            if (e.PropertyStates == null) return;

            // Each "FilterAreas" property holds a JSON list of areas, read with the invariant
            // culture.
            foreach (var filterArea in e.PropertyStates
                .FindAll(ps => ps.Id == "FilterAreas")
                .Select(ps => Convert.ToString(ps.Value, CultureInfo.InvariantCulture).FromJson<List<FilterArea>>()))
            {
                groupControl.UpdateFilterAreas(filterArea);
                if (mapWindow != null && mapWindow.ControlGroup.Id == e.ControlGroupId)
                {
                    // Redraws the content panel when the map shows the group whose areas changed.
                    UpdateContentPanel();
                }
            }
        }

        private void ClientCommunication_OnTrackingDataChanged(object sender, TrackingDataEventArgs e)
        {
            // The field is read once into a local. The group test is repeated after marshalling,
            // when this handler runs again on the UI thread.
            MapWindow map = mapWindow;
            if (map == null || e.ControlGroupId != map.ControlGroup.Id) return;
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<TrackingDataEventArgs>(ClientCommunication_OnTrackingDataChanged), sender, e);
                return;
            }

            // Runs only on the UI thread, after the map and group were checked on that pass.
            mapWindow.TrackingData = e;
        }

        private void SettingsButton_Click(object sender, EventArgs e)
        {
            OnOpenSettings?.Invoke(this, EventArgs.Empty);
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            OnOpenHelp?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// When user left click on map, the target one is set
        /// Or, when user right-click on map, the target one is updated
        /// Hold shift-button when left clicking the map to set the target two
        /// 
        /// Only used in the map which is opened from the status window. 
        /// </summary>
        private void MapWindow_OnMapClick(MapPoint mapPoint, MouseButtons button)
        {
            // Clicks are ignored without a connection, during calibration, or with no selected
            // row.
            if (clientCommunication == null || calibrationWizard != null || lastSelectedGroupControl == null)
            {
                return;
            }
            
            var controlGroup = lastSelectedGroupControl.ControlGroup;
            // Shift selects "target2", otherwise "target1". A right-click clears the chosen target
            // by sending no point.
            string id = (Control.ModifierKeys & Keys.Shift) != 0 ? "target2" : "target1";
            var markedMapPoint = (button == MouseButtons.Right) ? null : mapPoint;
            UpdateManualTarget(controlGroup, id, markedMapPoint);
        }

        private void MapWindow_OnHideMap(object sender, EventArgs e)
        {
            // Focus parent in order to trigger hide ShowMap link icons 
            this.Focus();
            // The window is hidden rather than closed, so ShowMapButton_Click can show it again.
            mapWindow.Hide();

            // Show open map icon. This makes the next snow to be visible
            ShowOpenMapControls(!mapWindow.Visible);

            // The hint is set and shown only on the first hide. Later hides find the tooltip
            // already set and stop here.
            if (Resources.ShowMapTooltip == toolTip.GetToolTip(showMapLinkLabel))
            {
                return;
            }

            // Show tips about how to show the map again
            toolTip.SetToolTip(showMapLinkLabel, Resources.ShowMapTooltip);
            toolTip.SetToolTip(showMapButton, Resources.ShowMapTooltip);
            // The balloon shows for 4000 ms, 50 pixels left of and 26 pixels above the link label.
            toolTip.Show(Resources.ShowMapTooltip, showMapLinkLabel, -50, -26, 4000);
        }

        private void ShowMapButton_Click(object sender, EventArgs e)
        {
            // Does nothing before a map window exists.
            if (mapWindow == null) return;
            mapWindow.Visible = !mapWindow.Visible;
            // The open-map controls show only while the window is hidden.
            ShowOpenMapControls(!mapWindow.Visible);
        }

        private void ShowMapLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link reuses the button's toggle.
            showMapButton.PerformClick();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The map window is an owned form, not a child control, so it is closed here with
                // its hide handler detached first.
                components.Dispose();
                
                if (mapWindow != null)
                {
                    mapWindow.OnHideMap -= MapWindow_OnHideMap; // else closing only hides it
                    mapWindow.Close();
                    mapWindow = null;
                }
            }
            // The base dispose also disposes the child controls, including the video view.
            base.Dispose(disposing);
        }

        #endregion
    }
}
