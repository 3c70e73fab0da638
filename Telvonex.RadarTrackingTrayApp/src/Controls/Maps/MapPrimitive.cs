/*
 * Base class for items drawn over a map. It draws nothing, ignores mouse input by returning false,
 * and reports itself visible and movable while discarding assignments. Subclasses override these
 * members. Protected helpers draw outlined text, convert between map coordinates and pixels in the
 * destination rectangle, and clamp locations to the map. The conversion and clamping helpers read
 * Map, so it must be set before they are used.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Telvonex.RadarTracker.Tracking;
namespace Telvonex.RadarTrackingTrayApp.Controls.Maps;

internal class MapPrimitive : IMapPrimitive
{
    /// <summary>
    /// Primitives with a higher value are drawn above lower ones; 0.5 sits in the
    /// middle.
    /// </summary>
    public double ZOrder { get; set; } = 0.5;
    public virtual Map? Map { get; set; }
    public virtual bool Visible { get => true; set { } }
    public virtual bool Movable { get => true; set { } }

    public virtual void DrawMe(Graphics g, Rectangle destRectangle) { }
    public virtual bool MouseMove(Point point, Rectangle destRectangle, out Cursor? cursor)
    {
        cursor = Cursors.Default;
        return false;
    }
    public virtual bool MouseDown(Point point, Rectangle destRectangle) => false;
    public virtual bool MouseUp() => false;

    protected static void DrawText(Graphics g, string text, Point point)
    {
        if (string.IsNullOrEmpty(text)) return;
        var gfxPath = new GraphicsPath();
        // Style 1 is bold. The size converts 12 points to pixels at the device's DPI, giving 16
        // pixels at 96 DPI.
        gfxPath.AddString(text, FontFamily.GenericSansSerif, 1, g.DpiY*12/72, point, StringFormat.GenericDefault);
        // A black outline under a white fill keeps labels readable on both light and dark map
        // areas.
        g.DrawPath(Pens.Black, gfxPath);
        g.FillPath(new SolidBrush(Color.White), gfxPath);
    }

    /// <summary>
    /// Example: destRect Left 200, Width 400, Map Width 1000, X 500 gives 200 + 500*400/1000 = 400.
    /// </summary>
    protected Point CalculateMapPointInDestRect(MapPoint mapPoint, Rectangle destRect) =>
        new Point(destRect.Left+(mapPoint.X*destRect.Width/Map.Width), destRect.Top+(mapPoint.Y*destRect.Height/Map.Height));

    protected MapPoint CalculateDrawPointInDestRect(Point point, Rectangle destRect) => new MapPoint(
        (point.X-destRect.Left) * Map.Width / destRect.Width,
        (point.Y-destRect.Top) * Map.Height / destRect.Height, -1);

    /// <summary>
    /// Clamps each axis to 0 through the map size inclusive. On a map 1000 wide, X -5 becomes 0 and
    /// X 1200 becomes 1000.
    /// </summary>
    protected MapPoint ValidateLocation(MapPoint location)
    {
        if (location.X < 0) location.X = 0;
        else if (location.X > Map.Width) location.X = Map.Width;
        if (location.Y < 0) location.Y = 0;
        else if (location.Y > Map.Height) location.Y = Map.Height;
        return location;
    }
}
