using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telvonex.RadarTrackingTrayApp.ContentPanel;
using Telvonex.RadarTrackingTrayApp.Controls.Maps;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestHelpers
{
    /// <summary>The calibration tests' own part of the shared UI helper (tests/Shared/Ui.cs).</summary>
    internal static partial class Ui
    {
        /// <summary>A press and release at a point of the map surface.</summary>
        public static void ClickMap(MapWindow mapWindow, Point point, MouseButtons button = MouseButtons.Left)
        {
            var view = mapWindow.Controls.OfType<MapPanel>().Single();
            var args = new MouseEventArgs(button, 1, point.X, point.Y, 0);
            Raise(view, "OnMouseDown", args);
            Raise(view, "OnMouseUp", args);
        }

        /// <summary>A blank map image of the given size in a new temporary file.</summary>
        public static string MapImage(int width, int height)
        {
            var path = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid() + ".png");
            using (var bitmap = new Bitmap(width, height))
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }
    }
}
