/*
 * Contract for side panels that report closing through a single OnClose event.
 */
using Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    interface IDialogPanel
    {
        event DialogPanelCloseHandler OnClose;
    }
}
