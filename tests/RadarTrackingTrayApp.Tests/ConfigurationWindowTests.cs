/*
 * Drives the configuration control inside a real shown form against a per-test XML file, and
 * checks three things: that group rows mirror the file, that renames, creations and removals are
 * written back and raised through OnGroupChanged, and that state events from a fake client
 * connection rewrite the rows' status labels. Each test first writes its starting groups with
 * Save. Window then points UserSettings at the file, builds the control, records every announced
 * id in announced, and hands the control and its tableLayoutPanel to the test body. Load re-reads
 * the file to see what was persisted, and Dispose deletes the file and its .bkp copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Service.Communication;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.ConfigurationUI;
using Telvonex.RadarTrackingTrayApp.SidePanel;
using TestHelpers;
using Xunit;

namespace RadarTrackingTrayApp.Tests
{
    /// <summary>
    /// The configuration window on a config.xml of the test's own: groups listed from it, changes
    /// saved to it and announced, and service status shown in the rows.
    /// </summary>
    public sealed class ConfigurationWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own file; the "N" format
        /// gives 32 hex digits with no dashes.
        /// </summary>
        private readonly string configurationFile = Path.Combine(Path.GetTempPath(), "trayconfig-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Ids from OnGroupChanged in the order raised; the first test asserts the exact sequence.
        /// </summary>
        private readonly List<Guid> announced = new List<Guid>();

        [Fact]
        public void GroupsAreListedRenamedCreatedAndDeletedEachSavedAndAnnounced()
        {
            var group = new ControlGroup("First");
            Save(group);

            Window((control, table) =>
            {
                var row = Assert.Single(Ui.Rows<GroupControl>(table));
                // Rows are named by their group's id string.
                Assert.Equal(group.Id.ToString(), row.Name);

                // Typing alone does not save; the test runs the Validated handler directly instead
                // of moving focus.
                Ui.Field<TextBox>(row, "nameLabel").Text = "Renamed";
                Ui.Handle(row, "NameLabel_Validated", EventArgs.Empty);
                Assert.Equal(new[] { "Renamed" }, Load().Select(g => g.Name));

                Ui.Field<Button>(control, "createGroupButton").PerformClick();
                var created = Ui.Rows<GroupControl>(table).Single(g => g != row);
                // The new row's ControlGroup is filled in later, so messages are pumped until it
                // is set.
                Ui.PumpUntil(() => created.ControlGroup != null);
                Ui.Handle(created, "NameLabel_Validated", EventArgs.Empty);
                // The file order is not fixed, so names are sorted by whether they equal "Default
                // Group": false sorts before true, so ["Default Group", "Renamed"] becomes
                // ["Renamed", "Default Group"].
                Assert.Equal(new[] { "Renamed", "Default Group" }, Load().Select(g => g.Name).OrderBy(n => n == "Default Group"));

                // Removing first shows a ConfirmActionControl row; the group goes only after yes
                // is clicked.
                Ui.Field<ToolStripMenuItem>(row, "removeToolStripMenuItem").PerformClick();
                var confirm = Assert.Single(Ui.Rows<ConfirmActionControl>(table));
                Ui.Field<Button>(confirm, "yesButton").PerformClick();
                Assert.DoesNotContain(row, Ui.Rows<GroupControl>(table));
                // Removing the selected row clears the selection and disposes the row.
                Assert.Null(Ui.Field<GroupControl>(control, "lastSelectedGroupControl"));
                Assert.True(row.IsDisposed);
                Ui.Handle(created, "GroupControl_Enter", EventArgs.Empty);
                Assert.Same(created, Ui.Field<GroupControl>(control, "lastSelectedGroupControl"));
                Assert.Equal(new[] { created.ControlGroup.Id }, Load().Select(g => g.Id));

                // One announcement each for the rename, the creation and the removal, in that
                // order.
                Assert.Equal(new[] { group.Id, created.ControlGroup.Id, group.Id }, announced);
            });
        }

        [Fact]
        public void WithoutGroupsAHelpRowShowsUntilAGroupIsCreated()
        {
            // No groups: an empty configuration is written.
            Save();

            Window((control, table) =>
            {
                Assert.Single(Ui.Rows<HelpControl>(table));
                Ui.Field<Button>(control, "createGroupButton").PerformClick();
                Assert.Empty(Ui.Rows<HelpControl>(table));
                Assert.Single(Ui.Rows<GroupControl>(table));
            });
        }

        [Fact]
        public void ConfirmingNoKeepsTheGroup()
        {
            var group = new ControlGroup("Kept");
            Save(group);

            Window((control, table) =>
            {
                var row = Assert.Single(Ui.Rows<GroupControl>(table));
                Ui.Field<ToolStripMenuItem>(row, "removeToolStripMenuItem").PerformClick();
                Ui.Field<Button>(Assert.Single(Ui.Rows<ConfirmActionControl>(table)), "noButton").PerformClick();

                Assert.Empty(Ui.Rows<ConfirmActionControl>(table));
                Assert.Single(Ui.Rows<GroupControl>(table));
                // Declining changes nothing, so nothing is announced.
                Assert.Empty(announced);
            });
        }

        [Theory]
        [InlineData(ControlGroupStatus.Tracking, DeviceStatus.Active, "Status: Tracking...", "Status: Okay")]
        [InlineData(ControlGroupStatus.OffSchedule, DeviceStatus.NoContact, "Status: Off duty", "Status: No connection")]
        [InlineData(ControlGroupStatus.Error, DeviceStatus.Disabled, "Status: Something is wrong", "Status: Off")]
        [InlineData(ControlGroupStatus.Unknown, DeviceStatus.Unknown, "", "")]
        public void AStateChangeFromTheServiceShowsInTheGroupAndUnitRows(ControlGroupStatus groupStatus, DeviceStatus deviceStatus, string groupText, string unitText)
        {
            // A group with a camera and no radar: the camera's row follows the radar's state,
            // which such a group does not have.
            var group = new ControlGroup("Cameras only");
            // CAM1 is the name the DeviceState below refers to.
            group.CameraList.Add(new TrackerUnit(new Device("127.0.0.1", "CAM1", "PTZ", 1, 1, SecurityFlags.None), "1", "Camera", TrackerUnitType.Camera));
            Save(group);
            var service = new ServiceMessages();

            Window((control, table) =>
            {
                // The fake service is hooked up before any event is raised.
                control.UpdateClientCommunication(service);
                var row = Assert.Single(Ui.Rows<GroupControl>(table));
                // Unit rows are looked for only after the group row is expanded.
                row.IsExpanded = true;
                var unitRow = Assert.Single(Ui.Rows<UnitControl>(table));
                // Both labels are seeded with "before", so a change can be told apart from
                // untouched text, as in the Unknown case.
                Ui.Field<Label>(row, "statusLabel").Text = "before";
                Ui.Field<LinkLabel>(unitRow, "statusLabel").Text = "before";

                // Raise fires the event on a thread-pool thread, off the window's thread, so the
                // update arrives asynchronously.
                service.Raise(new StateChangedEventArgs(group.Id)
                {
                    ControlGroupStatus = groupStatus,
                    DeviceStates = new List<DeviceState> { new DeviceState("CAM1", deviceStatus) },
                });
                // For Unknown the group label becomes "", which also differs from "before", so
                // this wait ends in every case.
                Ui.PumpUntil(() => Ui.Field<Label>(row, "statusLabel").Text != "before");

                Assert.Equal(groupText, Ui.Field<Label>(row, "statusLabel").Text);
                // An Unknown device state leaves the unit label as it was.
                Assert.Equal(deviceStatus == DeviceStatus.Unknown ? "before" : unitText, Ui.Field<LinkLabel>(unitRow, "statusLabel").Text);
            });
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file is absent.
            File.Delete(configurationFile);
            File.Delete(configurationFile + ".bkp");
        }

        private void Save(params ControlGroup[] groups)
        {
            var configuration = new TrackerConfiguration();
            configuration.ControlGroups.AddRange(groups);
            // The file is written by the same service the window loads it with.
            new TrackerConfigurationService().SaveConfigurationToXml(configurationFile, configuration);
        }

        private List<ControlGroup> Load() => new TrackerConfigurationService().LoadConfigurationFromXml(configurationFile).ControlGroups;

        /// <summary>The window's control in a shown form, reading and saving this test's config.xml.</summary>
        private void Window(Action<ConfigurationUserControl, Control> test)
        {
            Ui.Run(() =>
            {
                // Set before the control is built, so it reads and writes this test's file.
                UserSettings.Parameters.ConfigurationFile = configurationFile;
                var control = new ConfigurationUserControl();
                control.OnGroupChanged += (s, e) => announced.Add(e.ControlGroupId);
                using (var form = new Form { Width = 900, Height = 600 })
                {
                    form.Controls.Add(control);
                    form.Show();
                    // Lets the shown form handle pending messages before the test body runs.
                    Application.DoEvents();
                    // The rows live in this panel.
                    test(control, Ui.Field<Control>(control, "tableLayoutPanel"));
                }
            });
        }

        /// <summary>The service's side of the hub connection, as the window sees it.</summary>
        private sealed class ServiceMessages : IClientCommunication
        {
            /// <summary>
            /// Only OnStateChanged is ever raised; the other events exist to satisfy the interface.
            /// </summary>
            public event EventHandler<TrackingDataEventArgs> OnTrackingDataChanged;
            public event EventHandler<StateChangedEventArgs> OnStateChanged;
            public event EventHandler<ConnectionStateEventArgs> OnConnectionStateChanged;

            public void Raise(StateChangedEventArgs e) => System.Threading.Tasks.Task.Run(() => OnStateChanged?.Invoke(this, e)).Wait();

            /// <summary>
            /// These calls are no-ops, so the window gets only what the test raises.
            /// </summary>
            public void RefreshControlGroup(Guid id) { }
            public void RefreshStates() { }
            public void SetValue(string id, Target value) { }
            public void Dispose() { }
        }
    }
}
