/*
 * Draws a map's image into the panel, scaled to keep its aspect ratio and centred in the client
 * area, and maps panel pixels back to map coordinates. The image is loaded from the map's image
 * location on the first paint after a map is set, then cached until the Map setter clears it. If
 * the file is missing or unreadable, a text image is cached in its place. When no image is
 * available, painting falls back to the base panel, which warns if the video shape differs from
 * the map's.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Telvonex.RadarTracker.Tracking;
using System.Drawing;
using System.IO;
using Telvonex.LoggerRegistryConfig;
using Telvonex.RadarTrackingTrayApp.Util;
namespace Telvonex.RadarTrackingTrayApp.Controls.Maps;

[SuppressMessage("Usage", "CA2213:Disposable fields should be disposed", Justification = "Disposed via the base.Disposed event handler")]
internal class MapPanel : VideoPanel
{
    private Map map;
    private readonly Font messageFont = new("Segoe UI", 12, FontStyle.Bold, GraphicsUnit.Point, 0);

    protected MapPanel()
    {
        Disposed      += OnDisposed;
    }

    public Map Map
    {
        get => map;
        set
        {
            // Releasing the cached image here makes the next paint reload from the new map's file.
            MapImage?.Dispose();
            MapImage = null;
            map = value;
        }
    }

    private Image? MapImage { get; set; }

    /// <summary>
    /// Inverts the drawing scale using the rectangle from the last paint. Example: DestRectangle
    /// Left 200, Width 400, map Width 1000, point X 300 gives (100)*1000/400 = 250.
    /// </summary>
    public MapPoint GetMapPoint(Point point) =>
        new MapPoint(
            (point.X - DestRectangle.Left) * map.Width / DestRectangle.Width,
            (point.Y - DestRectangle.Top) * map.Height / DestRectangle.Height, -1);

    protected override void OnPaint(PaintEventArgs e)
    {
        if (MapImage == null)
        {
            // Runs only while no image is cached; a missing or unreadable file caches a text image
            // instead, so it is not retried each paint.
            LoadImageFromMap();
        }
        if (MapImage != null)
        {
            using var backBrush = new SolidBrush(BackColor);
            e.Graphics.FillRectangle(backBrush, e.ClipRectangle);
            // Recomputed on every paint so GetMapPoint follows resizes.
            DestRectangle = CalculateMapDestinationRect(ClientRectangle);
            e.Graphics.DrawImage(MapImage, DestRectangle);
            DrawMessage(e.Graphics);
            return;
        }
        if (IsVideo)
        {
            var panelApsectRatio = (double)DestRectangle.Width/DestRectangle.Height;
            var mapApsectRatio   = (double)map.Width/map.Height;
            // A tolerance of 0.02 allows for rounding. A 16:9 video (about 1.78) against a 4:3 map
            // (about 1.33) sets the message.
            if (Math.Abs(panelApsectRatio - mapApsectRatio) > 0.02)
            {
                Message = "Map and video aspect-ratio does not match";
            }                
        }
        base.OnPaint(e);
    }

    private void OnDisposed(object? sender, EventArgs e)
    {
        // Only dispose the font during an explicit Dispose.
        if (!Disposing) return;
        messageFont?.Dispose();
    }

    private void LoadImageFromMap()
    {
        if (Map is null)
        {
            return;
        }
        if (string.IsNullOrEmpty(map.ImageLocation))
        {
            return;
        }
        try
        {
            MapImage = Image.FromFile(map.ImageLocation);
            // A size mismatch only sets a warning; the image is still kept and drawn.
            if (MapImage.Width!=map.Width || MapImage.Height!=map.Height)
            {
                Message = "Map and image size does not match";
            }
        }
        catch (FileNotFoundException)
        {
            Log.Error("Could not find local map file: " + map.ImageLocation);
            MapImage = CreateTextImage("Map could not be found.\n" + map.ImageLocation, Color.White, TelvonexColors.Grey7);
        }
        catch (OutOfMemoryException)
        {
            // Image.FromFile reports a file that holds no image it can read this way.
            Log.Error("Could not read local map file: " + map.ImageLocation);
            MapImage = CreateTextImage("Map could not be read.\n" + map.ImageLocation, Color.White, TelvonexColors.Grey7);
        }
    }

    /// <summary>
    /// Letterboxes the map into the rectangle. A null map is treated as square. Example: an 800x400
    /// client with a 1000x1000 map gives ratio 1, not above 2, so width = 400 and left = 200,
    /// giving (200, 0, 400, 400).
    /// </summary>
    private Rectangle CalculateMapDestinationRect(Rectangle clipRectangle)
    {
        var mapAspectRatio = 1d;
        if (map!=null)
        {
            mapAspectRatio = (double)map.Width / map.Height;
        }
        if (mapAspectRatio > (double)clipRectangle.Width / clipRectangle.Height)
        {
            var height = (int)Math.Round(clipRectangle.Width / mapAspectRatio);
            var top    = (clipRectangle.Height - height) / 2;
            return new Rectangle(0, top, clipRectangle.Width, height);
        }
        else
        {
            var width = (int)Math.Round(clipRectangle.Height * mapAspectRatio);
            var left  = (clipRectangle.Width - width) / 2;
            return new Rectangle(left, 0, width, clipRectangle.Height);
        }
    }

    private Image CreateTextImage(string text, Color textColor, Color backColor)
    {
        // Sized to the control at load time; it is later drawn into DestRectangle like a map
        // image, so resizing stretches it.
        Image image = new Bitmap(Width, Height);
        using var g = Graphics.FromImage(image);
        g.Clear(backColor);
        Brush brush = new SolidBrush(textColor);
        g.DrawString(text, messageFont, brush, new RectangleF(0, 0, Width, Height),
            new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
        g.Save();
        return image;
    }
}
