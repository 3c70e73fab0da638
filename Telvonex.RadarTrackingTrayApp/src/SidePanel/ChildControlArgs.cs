/*
 * Event arguments carrying a child control and an optional index; the single-argument constructor
 * sets the index to −1, and both properties stay writable after construction.
 */
using System;
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    public class ChildControlArgs : EventArgs
    {
        public ChildControlArgs(Control control)
        {
            Control = control;
            Index = -1;
        }

        public ChildControlArgs(Control control, int index)
        {
            Control = control;
            Index = index;
        }

        public Control Control { get; set; }
        public int Index { get; set; }
    }

    public delegate void ChildControlHandler(object sender, ChildControlArgs e);
}
