/*
 * Checks how MapWindow turns window clicks into map points. A 200×100 image map is shown in a
 * 400×400 client area and laid out by taking a snapshot, and a simulated click is collected from
 * OnMapClick together with its button. A map file that holds no image is checked to show a grey
 * message where the map would be.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Telvonex.RadarTracker.Configuration;
using Telvonex.RadarTracker.Tracking;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using TestHelpers;
using Xunit;

namespace Calibration.Tests
{
    public class MapWindowTests
    {
        [Theory]
        [InlineData(399, 299, MouseButtons.Right, 199, 99)]
        public void ClickOnTheMapGivesTheMapPointAndButton(int x, int y, MouseButtons button, int mapX, int mapY)
        {
            var clicks = ClicksOn2To1Map(new Point(x, y), button);

            var click = Assert.Single(clicks);
            Assert.Equal(mapX, click.Key.X);
            Assert.Equal(mapY, click.Key.Y);
            Assert.Equal(button, click.Value);
        }

        /// <summary>
        /// Under that layout, (200, 50) lies in the top band, y 0 to 99, so OnMapClick is not
        /// raised at all.
        /// </summary>
        [Fact]
        public void ClickBesideTheMapIsNoMapClick()
        {
            // A 2:1 map in a square window leaves bands above and below it.
            Assert.Empty(ClicksOn2To1Map(new Point(200, 50), MouseButtons.Left));
        }

        [Fact]
        public void AMapImageThatIsNoImageShowsAMessageInsteadOfTheMap()
        {
            var path = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid() + ".png");
            File.WriteAllText(path, "not an image");
            Color shown = Color.Empty;
            // shown is read after Ui.Run returns, so the action must have run to its end by then,
            // or the assertion would see Color.Empty.
            Ui.Run(() =>
            {
                var group = new ControlGroup("Group") { IsNativeMap = false, Map = new Map(path) { Width = 200, Height = 100, Scale = 0.1 } };
                // The sampled pixel (5, 150) lies at the left edge of where the map would be
                // drawn, y 100 to 299.
                using (var mapWindow = new MapWindow(group) { ClientSize = new Size(400, 400) })
                using (var snapshot = (Bitmap)mapWindow.CreateSnapshot())
                    shown = snapshot.GetPixel(5, 150);
            });

            Assert.Equal(Color.FromArgb(102, 102, 102).ToArgb(), shown.ToArgb()); // the message's grey
        }

        private static List<KeyValuePair<MapPoint, MouseButtons>> ClicksOn2To1Map(Point point, MouseButtons button)
        {
            var clicks = new List<KeyValuePair<MapPoint, MouseButtons>>();
            Ui.Run(() =>
            {
                var group = new ControlGroup("Group")
                {
                    IsNativeMap = false,
                    Map = new Map(Ui.MapImage(200, 100)) { Width = 200, Height = 100, Scale = 0.1 }
                };
                using (var mapWindow = new MapWindow(group) { ClientSize = new Size(400, 400) })
                {
                    // Every click raised is kept, so the tests can check both that exactly one
                    // arrived and that none did.
                    mapWindow.OnMapClick += (mapPoint, b) => clicks.Add(new KeyValuePair<MapPoint, MouseButtons>(mapPoint, b));
                    mapWindow.CreateSnapshot().Dispose(); // lays the map out as a paint does
                    Ui.ClickMap(mapWindow, point, button);
                }
            });
            return clicks;
        }
    }
}
