using System.Drawing;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls.Maps
{
    /// <summary>
    /// Interface for drawing on the map control. 
    /// 
    /// The map control notify ths object when there is a mouse event somewhere on the map. 
    /// The object have to decide what to do; if it's way faar from the drawing then don't need to do anything.
    /// 
    /// Supported primitives:
    /// * Circle
    /// * Square
    /// </summary>
    internal interface IMapPrimitive
    {
        /// <summary>
        /// Map object to get the necessary parameters and the center coordinates. 
        /// 
        /// The primitive's center coordinates relative to the map's center for now.
        /// </summary>
        RadarTracker.Tracking.Map Map { get; set; }

        /// <summary>
        /// Visible or invisible primitive on the map
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// True if the primitive is draggable
        /// </summary>
        bool Movable { get; set; }
        
        /// <summary>
        /// The drawing order; less value first drawn
        /// </summary>
        double ZOrder { get; set; }

        /// <summary>
        /// Draw the primitive
        /// </summary>
        /// <param name="g">Graphics object</param>
        /// <param name="destRectangle">Destination rectangle on the screen</param>
        void DrawMe(Graphics g, Rectangle destRectangle);

        /// <summary>
        /// Mouse has been moved to the "point"
        /// </summary>
        /// <param name="point">Point</param>
        /// <param name="destRectangle">Destination rectangle on the screen</param>
        /// <param name="cursor">Proposed cursor to be used as the actual map control's cursor style (out)</param>
        /// <returns>Returns true if the primitive is being dragged</returns>
        bool MouseMove(Point point, Rectangle destRectangle, out Cursor cursor);

        /// <summary>
        /// Mouse button has been pressed down
        /// </summary>
        /// <param name="point">Point</param>
        /// <param name="destRectangle">Destination rectangle on the screen</param>
        /// <returns>True if control needs to be repainted</returns>
        bool MouseDown(Point point, Rectangle destRectangle);

        /// <summary>
        /// Mouse button has been released
        /// </summary>
        /// <returns>True if control needs to be repainted</returns>
        bool MouseUp();
    }
}
