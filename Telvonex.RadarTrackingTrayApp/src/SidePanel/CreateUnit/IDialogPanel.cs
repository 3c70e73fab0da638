/*
 * Declares a panel that announces when it closes.
 */
using System;

namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
    interface IDialogPanel 
    {
        event DialogPanelCloseHandler OnClose;
    }
}
