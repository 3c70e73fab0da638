/*
 * A panel with double buffering switched on at construction to reduce paint flicker.
 */
#nullable enable
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.Controls
{
    internal sealed class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel() => this.DoubleBuffered = true;
    }
}
