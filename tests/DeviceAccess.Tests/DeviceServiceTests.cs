/*
 * Exercises DeviceService against the camera and radar that StandInDevices provides on local
 * ports: loading device info, reading and writing parameters, listing views and installing user
 * accounts. Each test first changes the camera's parameter table or accounts through the base
 * class. It then calls the service and checks either what the service returns or what the device
 * holds afterwards. xUnit builds a new class instance for every test method, so each test gets its
 * own DeviceService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.RadarTracker.Network;
using Telvonex.RadarTracker.Util;
using Xunit;

namespace DeviceAccess.Tests
{
    public class DeviceServiceTests : StandInDevices
    {
        private readonly DeviceService deviceService = new DeviceService();

        [Fact]
        public void LoadDeviceInfo_FillsTheDeviceFromItsParameters_TallestResolutionFirst()
        {
            Camera.Parameters["Properties.Image.Resolution"] = "640x360,1920x1080,1280x720";
            // A null serial number is passed, and the assertions below expect LoadDeviceInfo to
            // fill it in from the camera.
            var device = DeviceAt(CameraPort, null);

            // LoadDeviceInfo returns the device to use, so its result replaces the local variable.
            device = deviceService.LoadDeviceInfo(device);

            Assert.Equal("PTZ0000001", device.SerialNumber);
            Assert.Equal("STANDIN-PTZ", device.Model);
            Assert.Equal(3, device.VapixVersion);
            Assert.Equal(1, device.NumViews);
            // The resolutions were written unsorted (360, 1080, 720), and the list is expected
            // ordered by height, largest first: 1080, 720, 360.
            Assert.Equal(new[] { 1080, 720, 360 }, device.VideoResolutionList.Select(r => r.Height));
        }

        [Theory]
        [InlineData("Properties.System.SerialNumber", "PTZ0000002", typeof(SerialNumberMismatchException))]
        [InlineData("Properties.API.HTTP.Version", "1", typeof(NotSupportedException))]
        [InlineData("Network.HostName", null, typeof(InsufficientRightsException))]
        public void LoadDeviceInfo_RejectsAnotherDeviceAnOldApiOrMissingRights(string parameter, string value, Type expected)
        {
            // A null value removes the parameter altogether; for Network.HostName the test expects
            // that absence to surface as InsufficientRightsException.
            if (value == null)
            {
                Camera.Parameters.Remove(parameter);
            }
            else
            {
                Camera.Parameters[parameter] = value;
            }

            // The device is expected to be PTZ0000001, so another serial number, an API version of
            // 1 or a missing host name each make LoadDeviceInfo throw the listed type.
            Assert.Throws(expected, () => deviceService.LoadDeviceInfo(DeviceAt(CameraPort, "PTZ0000001")));
        }

        [Theory]
        [InlineData("Properties.Radar.Radar, root.ImageSource", "ImageSource.I0.Type")]
        [InlineData("root.ImageSource", "root.ImageSource.I0.Type")]
        public void ReadParameters_KeepsRootPrefixOnlyWhenTheFilterHasIt(string filter, string key)
        {
            // The first row's filter puts another group before root.ImageSource, and its key comes
            // back without the root. prefix; the second row asks for root.ImageSource alone and
            // keeps it.
            var parameters = deviceService.ReadParameters(RadarDevice(), filter);

            Assert.Equal("Radar", parameters[key]);
        }

        [Fact]
        public void ReadParameters_UsesTheDevicesHttpPortAlsoWithoutForceDigest()
        {
            // The fourth argument, RadarPort, is the port the read is expected to go through, even
            // with SecurityFlags.None and a different second port of 18443.
            var device = new Device("127.0.0.1", "RADAR000001", null, RadarPort, 18443, SecurityFlags.None);

            Assert.Equal("Radar", deviceService.ReadParameters(device, "root.ImageSource")["root.ImageSource.I0.Type"]);
        }

        [Fact]
        public void DownloadDeviceViews_ListsTheEnabledViewsWithTheirVideoPorts()
        {
            var device = DeviceAt(CameraPort, "PTZ0000001");
            // With NumViews set to 1, exactly one view is expected, on video port 1.
            device.NumViews = 1;

            var view = Assert.Single(deviceService.DownloadDeviceViews(device));

            Assert.Equal((1, "View Area 1"), (view.VideoPort, view.Name));
        }

        [Theory]
        [InlineData("PTZ.Various.V1.CtlQueueing", true)]
        [InlineData("PTZ.Various.V9.NoSuchParameter", false)]
        public void WriteParameters_IsTrueOnlyWhenTheDeviceAnswersOk(string key, bool expected)
        {
            var device = DeviceAt(CameraPort, "PTZ0000001");

            var written = deviceService.WriteParameters(device, new Dictionary<string, string> { [key] = "true" });

            Assert.Equal(expected, written);
            // The read-back expects CtlQueueing to be true only after the accepted write; the
            // write to the unknown V9 key must return false and leave it false.
            Assert.Equal(expected ? "true" : "false", deviceService.ReadParameters(device, "PTZ.Various.V1")["PTZ.Various.V1.CtlQueueing"]);
        }

        [Fact]
        public void InstallUserAccount_ReplacesAnExistingAccount()
        {
            var device = DeviceAt(CameraPort, "PTZ0000001");

            // The first call creates the account, so the second must replace it rather than fail;
            // its password holds a space, an ampersand and a slash.
            deviceService.InstallUserAccount(device, AccountType.Operator, "RadarTracking", "first");
            var account = deviceService.InstallUserAccount(device, AccountType.Operator, "RadarTracking", "p&ss word/2");

            Assert.True(Camera.UserExists("RadarTracking"));
            // The returned account keeps the user name in protected form, and
            // StringProtector.Unprotect gives the plain name back.
            Assert.Equal("RadarTracking", StringProtector.Unprotect(account.EncUser));
            Assert.Equal(AccountType.Operator, account.Type);
        }

        [Fact]
        public void InstallUserAccount_ThrowsTheDevicesErrorText()
        {
            var exception = Assert.Throws<UserAccountException>(() =>
                deviceService.InstallUserAccount(DeviceAt(CameraPort, "PTZ0000001"), AccountType.Operator, "no spaces allowed", "x"));

            Assert.Equal("invalid user name.", exception.Message);
        }
    }
}
