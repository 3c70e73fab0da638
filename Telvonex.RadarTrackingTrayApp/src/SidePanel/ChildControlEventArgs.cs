/*
 * Event data naming a child control and, optionally, its position.
 */
using System;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    public class ChildControlEventArgs : EventArgs
    {
        public ChildControlEventArgs(Control control)
        {
            Control = control;
            // -1 means no index was supplied.
            Index = -1;
        }

        public ChildControlEventArgs(Control control, int index)
        {
            Control = control;
            Index = index;
        }

        public Control Control { get; }

        public int Index { get; }
    }
}
