/*
 * UI tests of the side-panel rows through which units are added to a group, repaired from their
 * status link, renamed, switched off and on, and removed, all against the devices that StandIns
 * starts. Rows puts a GroupControl, UnitControl or CreateUnitControl into a hosted form and adds
 * or removes the child rows it asks for, so a creation or repair row appears below its parent.
 * AddUnit fills in the address of the creation row and presses OK. The tests then pump messages
 * until the row announces a change or shows a message, and check the unit, the group and what the
 * devices were told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Service;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTracker.Util;
using Telvonex.RadarTrackingTrayApp.Properties;
using Telvonex.RadarTrackingTrayApp.SidePanel;
using Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit;
using TestHelpers;
using Xunit;

namespace TrayUnits.Tests
{
    /// <summary>Adding, repairing and changing units through the side-panel rows.</summary>
    public sealed class UnitRowTests : StandIns
    {
        [Fact]
        public void AddingRadarThenCameraToGroupChecksTheDevicesAndAnnouncesTheGroup()
        {
            // The group starts empty, and each added unit must raise OnGroupChanged once, with
            // RequireRestart set.
            var group = new ControlGroup("Group");
            var changes = new List<bool>();
            Ui.Run(() =>
            {
                var groupControl = new GroupControl(group) { IsExpanded = true };
                groupControl.OnGroupChanged += (s, e) => changes.Add(e.RequireRestart);
                using (var rows = Rows(groupControl))
                {
                    // AddUnit opens the creation row through its link, enters the radar address
                    // and confirms; the wait ends when the first change is announced.
                    AddUnit(rows, "127.0.0.1:" + RadarPort);
                    Ui.PumpUntil(() => changes.Count == 1);
                    AddUnit(rows, "127.0.0.1:" + CameraPort);
                    Ui.PumpUntil(() => changes.Count == 2);
                }
            });

            Assert.Equal(new[] { true, true }, changes);
            var radar = group.RadarList.Single();
            Assert.Equal("RADAR000001", radar.Device.SerialNumber);
            Assert.Equal(RadarPort, radar.Device.HttpPort);
            Assert.Equal(Telvonex.RadarTracker.Network.SecurityFlags.ForceDigest, radar.Device.SecurityOptions);
            Assert.True(radar.IsConfigured);
            // After the radar is added, the group's map scale is 120/1000 = 0.12 and the radar's
            // embedded tracking is off.
            Assert.Equal(120.0 / 1000, group.Map.Scale, 6);
            Assert.False(Radar.EmbeddedTrackingEnabled);

            var camera = group.CameraList.Single();
            Assert.Equal("PTZ0000001", camera.Device.SerialNumber);
            Assert.Equal("1", camera.VideoPort);
            Assert.True(camera.IsPtzSupported);
            Assert.Equal(2.5, camera.PtzInfo.MinFieldOfView, 6);
            Assert.Equal(60, camera.PtzInfo.MaxFieldOfView, 6);
            // Adding the camera stores an operator account on the unit, creates the user
            // RadarTracking on the camera and sets its PTZ control queueing parameter to "true".
            Assert.NotNull(camera.OperatorAccount);
            Assert.True(Camera.UserExists("RadarTracking"));
            Assert.Equal("true", Camera.Parameters["PTZ.Various.V1.CtlQueueing"]);
        }

        [Theory]
        [InlineData("address")]
        [InlineData("unreachable")]
        [InlineData("rights")]
        [InlineData("credentials")]
        [InlineData("serial")]
        public void FailedCheckShowsItsMessageInTheRowAndKeepsItOpen(string fault)
        {
            string expected = null;
            string shown = null;
            var closed = false;
            Ui.Run(() =>
            {
                CreateUnitControl row;
                var address = "127.0.0.1:" + RadarPort;
                // Each case breaks one step of the check. A path after the port makes the address
                // malformed, and nothing listens on ClosedPort. An account on the radar that the
                // row was not given makes it ask for credentials. Removing Network.HostName is
                // reported as insufficient rights. In the default case an existing unit with a
                // different stored serial number is opened for repair instead of creation.
                switch (fault)
                {
                    case "address":
                        address = "127.0.0.1:" + RadarPort + "/radar";
                        expected = Resources.AddressFormatError;
                        row = new CreateUnitControl(TrackerUnitType.Radar);
                        break;
                    case "unreachable":
                        address = "127.0.0.1:" + ClosedPort;
                        expected = Resources.ConnectionErrorMessage;
                        row = new CreateUnitControl(TrackerUnitType.Radar);
                        break;
                    case "credentials":
                        Radar.Account = new NetworkCredential("root", "secret");
                        expected = Resources.CredentialRequestLabel;
                        row = new CreateUnitControl(TrackerUnitType.Radar);
                        break;
                    case "rights":
                        Radar.Parameters.Remove("Network.HostName");
                        expected = Resources.InsufficientRightsLabel;
                        row = new CreateUnitControl(TrackerUnitType.Radar);
                        break;
                    default:
                        var unit = RadarUnit();
                        unit.Device.SerialNumber = "RADAR999999";
                        expected = string.Format(Resources.SerialNumberMismatchMessage, "RADAR000001", "RADAR999999");
                        // The repair row reaches the radar, which reports RADAR000001, and must
                        // show the mismatch with the stored RADAR999999.
                        row = new CreateUnitControl(unit, false);
                        break;
                }

                row.OnClose += (s, e) => closed = true;
                using (var rows = Rows(row))
                {
                    AddUnit(rows, address);
                    var message = Ui.Field<Label>(row, "messageLabel");
                    // The wait ends when the message shows while the entry panel is still in the
                    // row, meaning the row stayed open for another try.
                    Ui.PumpUntil(() => message.Visible && row.Controls.Contains(Ui.Field<Control>(row, "entryPanel")));
                    shown = message.Text;
                }
            });

            // StartsWith allows text appended after the resource message.
            Assert.StartsWith(expected, shown);
            Assert.False(closed);
        }

        [Fact]
        public void CancellingTheChecksLeavesTheCameraUnchangedAndReportsOnce()
        {
            var closes = new List<DialogResult>();
            Ui.Run(() =>
            {
                var row = new CreateUnitControl(TrackerUnitType.Camera);
                using (var rows = Rows(row))
                {
                    // The camera answers no parameter read until the user has cancelled.
                    lock (Camera.Parameters)
                    {
                        // The lock is held while the address is entered and Cancel is clicked.
                        // Once the lock is released, pending reads complete, and the 3 s pump
                        // gives the cancelled check time to show any late effect.
                        AddUnit(rows, "127.0.0.1:" + CameraPort);
                        // While checking, the row shows a ConnectionPanel; its OnClose must fire
                        // exactly once, with Cancel.
                        var panel = row.Controls.OfType<ConnectionPanel>().Single();
                        panel.OnClose += (s, e) => closes.Add(e.DialogResult);
                        Ui.PumpUntil(() => panel.Created);
                        Ui.Field<Button>(panel, "cancelButton").PerformClick();
                    }

                    Ui.Pump(3000);
                }
            });

            Assert.Equal(DialogResult.Cancel, Assert.Single(closes));
            Assert.False(Camera.UserExists("RadarTracking"));
            // The camera gains no RadarTracking user and keeps its original control queue setting,
            // so the cancelled check left the device as it was.
            Assert.Equal("yes", Camera.Parameters["PTZ.UserCtlQueue.U0.UseCookie"]);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void ACameraThatCannotBeConfiguredOffersNoCalibration(bool isPtzSupported, bool isRadarConfigured)
        {
            // Each case leaves the camera unusable for calibration: either the radar is not
            // configured, or the camera lacks PTZ.
            var group = new ControlGroup("Group");
            var radar = RadarUnit();
            radar.IsConfigured = isRadarConfigured;
            group.RadarList.Add(radar);
            var camera = CameraUnit();
            camera.IsPtzSupported = isPtzSupported;
            group.CameraList.Add(camera);
            var calibrations = 0;
            var offered = true;
            Ui.Run(() =>
            {
                var groupControl = new GroupControl(group) { IsExpanded = true };
                groupControl.OnBeginCalibration += (s, e) => calibrations++;
                using (var rows = Rows(groupControl))
                {
                    var unitControl = rows.Controls[0].Controls.OfType<UnitControl>().Single(u => u.TrackerUnit == camera);
                    // The camera is reported as NotConfigured. Neither the calibrate menu item nor
                    // a click on its status link may start calibration.
                    groupControl.UpdateStatus(ControlGroupStatus.NotConfigured, new List<DeviceState> { new DeviceState("PTZ0000001", DeviceStatus.NotConfigured) });
                    offered = Ui.Field<ToolStripMenuItem>(unitControl, "calibrateToolStripMenuItem").Enabled;
                    Ui.Raise(Ui.Field<LinkLabel>(unitControl, "statusLabel"), "OnClick", EventArgs.Empty);
                }
            });

            Assert.False(offered);
            Assert.Equal(0, calibrations);
        }

        [Fact]
        public void NoConnectionLinkOpensTheRowThatRepairsTheAddress()
        {
            // The unit is saved with ClosedPort, so its status is NoContact and the repair row
            // opens with that address; entering the camera's real port repairs it.
            var unit = CameraUnit(ClosedPort);
            var changes = RepairThroughStatusLink(unit, DeviceStatus.NoContact, (rows, row) =>
            {
                Assert.Equal("127.0.0.1:" + ClosedPort, Ui.Field<TextBox>(row, "addressTextBox").Text);
                AddUnit(rows, "127.0.0.1:" + CameraPort);
            });

            Assert.Equal(new[] { true }, changes);
            // The repaired unit keeps its name but moves to the working port and receives an
            // operator account.
            Assert.Equal(CameraPort, unit.Device.HttpPort);
            Assert.Equal("PTZ 1", unit.Name);
            Assert.NotNull(unit.OperatorAccount);
        }

        [Fact]
        public void AccessDeniedLinkOpensTheRowThatTakesTheRightCredentials()
        {
            // The radar now demands root/secret, so the access-denied repair row must ask for
            // credentials.
            Radar.Account = new NetworkCredential("root", "secret");
            var unit = RadarUnit();
            var changes = RepairThroughStatusLink(unit, DeviceStatus.AccessDenied, (rows, row) =>
            {
                Assert.Equal(Resources.CredentialRequestLabel, Ui.Field<Label>(row, "messageLabel").Text);
                Ui.Field<TextBox>(row, "userTextBox").Text = "root";
                Ui.Field<TextBox>(row, "passwordTextBox").Text = "secret";
                Ui.Field<Button>(row, "okButton").PerformClick();
            });

            Assert.Equal(new[] { true }, changes);
            // The user name is stored protected in EncUser; StringProtector.Unprotect must return
            // "root".
            Assert.Equal("root", StringProtector.Unprotect(unit.Device.EncUser));
        }

        [Fact]
        public void RenamingTurningOffAndOnAndRemovingCameraAreAnnouncedForSaving()
        {
            var group = new ControlGroup("Group");
            var camera = CameraUnit();
            group.CameraList.Add(camera);
            var changes = new List<bool>();
            Ui.Run(() =>
            {
                var groupControl = new GroupControl(group) { IsExpanded = true };
                groupControl.OnGroupChanged += (s, e) => changes.Add(e.RequireRestart);
                using (var rows = Rows(groupControl))
                {
                    var unitControl = rows.Controls[0].Controls.OfType<UnitControl>().Single();
                    var nameLabel = Ui.Field<TextBox>(unitControl, "nameLabel");
                    nameLabel.Text = "Gate camera";
                    // Raising OnValidated, as leaving the box would, commits the new name and
                    // announces the first change.
                    Ui.Raise(nameLabel, "OnValidated", EventArgs.Empty);

                    // An Active status is reported first; each click on the turn-off item then
                    // toggles Enabled and the item's text.
                    groupControl.UpdateStatus(ControlGroupStatus.Tracking, new List<DeviceState> { new DeviceState("PTZ0000001", DeviceStatus.Active) });
                    var turnOff = Ui.Field<ToolStripMenuItem>(unitControl, "disableToolStripMenuItem");
                    turnOff.PerformClick();
                    Assert.False(camera.Enabled);
                    Assert.Equal("Turn on", turnOff.Text);
                    turnOff.PerformClick();
                    Assert.True(camera.Enabled);

                    // Remove takes the row out of the panel and the camera out of the group. With
                    // the rename, off and on, this makes four announced changes, each requiring a
                    // restart.
                    Ui.Field<ToolStripMenuItem>(unitControl, "removeToolStripMenuItem").PerformClick();
                    Assert.DoesNotContain(unitControl, rows.Controls[0].Controls.OfType<UnitControl>());
                }
            });

            Assert.Equal("Gate camera", camera.Name);
            Assert.Empty(group.CameraList);
            Assert.Equal(new[] { true, true, true, true }, changes);
        }

        /// <summary>Shows a row in a form; child rows it asks for are shown below it.</summary>
        private static Form Rows(Control row)
        {
            // Top-down flow without wrapping stacks every child row below the row it belongs to.
            var rows = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            rows.Controls.Add(row);
            // Only group and unit rows raise child-row events; a bare creation row is added alone.
            if (row is GroupControl groupControl)
            {
                groupControl.OnShowChildControl += (s, e) => rows.Controls.Add(e.Control);
                groupControl.OnHideChildControl += (s, e) => rows.Controls.Remove(e.Control);
            }
            else if (row is UnitControl unitControl)
            {
                unitControl.OnShowChildControl += (s, e) => rows.Controls.Add(e.Control);
                unitControl.OnHideChildControl += (s, e) => rows.Controls.Remove(e.Control);
            }

            // Ui.Host shows the panel in a form, which the caller disposes with using.
            return Ui.Host(rows);
        }

        /// <summary>
        /// Shows the unit's row with the status, clicks its status link and repairs the unit in the
        /// row that opens; returns the changes the row announced.
        /// </summary>
        private static List<bool> RepairThroughStatusLink(TrackerUnit unit, DeviceStatus status, Action<Form, CreateUnitControl> repair)
        {
            var changes = new List<bool>();
            Ui.Run(() =>
            {
                // A bare UnitControl is hosted, so the repair row its status link opens appears
                // below it in the same panel.
                var unitControl = new UnitControl(unit);
                unitControl.OnUnitChanged += (s, e) => changes.Add(e.RequireRestart);
                using (var rows = Rows(unitControl))
                {
                    unitControl.UpdateStatus(status);
                    // Clicking the status link opens a CreateUnitControl below the unit, which is
                    // handed to the repair callback.
                    Ui.Raise(Ui.Field<LinkLabel>(unitControl, "statusLabel"), "OnClick", EventArgs.Empty);
                    repair(rows, rows.Controls[0].Controls.OfType<CreateUnitControl>().Single());
                    // The repair row must announce exactly one change when it closes.
                    Ui.PumpUntil(() => changes.Count == 1);
                    // The row has closed and the unit's status is blank: the pointer moves on over it.
                    Ui.Raise(Ui.Field<LinkLabel>(unitControl, "statusLabel"), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
                }
            });

            return changes;
        }

        /// <summary>Opens the entry of the creation row shown (through its link, if it has one) and connects to the address.</summary>
        private static void AddUnit(Form form, string address)
        {
            // form.Controls[0] is the panel built by Rows, and exactly one creation row must be in
            // it.
            var row = form.Controls[0].Controls.OfType<CreateUnitControl>().Single();
            var link = row.Controls.OfType<LinkPanel>().SingleOrDefault();
            if (link != null)
            {
                // A row that still shows its link panel opens its address entry through the link's
                // button; a row opened for repair may show the entry already.
                Ui.Field<Button>(link, "button").PerformClick();
            }

            Ui.Field<TextBox>(row, "addressTextBox").Text = address;
            Ui.Field<Button>(row, "okButton").PerformClick();
        }
    }
}
