/*
 * Passes to handlers the DialogResult a panel was closed with; the result is fixed at construction
 * and does not derive from EventArgs.
 */
using System.Windows.Forms;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    public class DialogPanelCloseArgs
    {
        public DialogPanelCloseArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }

        public DialogResult DialogResult { get; private set; }
    }

    public delegate void DialogPanelCloseHandler(object sender, DialogPanelCloseArgs e);
}
