using System;

namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
    /// <summary>
    /// Signature for the event a dialog panel raises on closing.
    /// </summary>
    delegate void DialogPanelCloseHandler(object sender, EventArgs e);

    /// <summary>
    /// A panel that reports when it closes.
    /// </summary>
    interface IDialogPanel 
    {
        event DialogPanelCloseHandler OnClose;
    }
}
