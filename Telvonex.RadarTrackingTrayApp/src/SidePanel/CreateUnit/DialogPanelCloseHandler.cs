/*
 * Handler signature for dialog panel closing, passing the sender and close arguments.
 */
namespace Telvonex.RadarTrackingTrayApp.SidePanel.CreateUnit
{
    public delegate void DialogPanelCloseHandler(object sender, DialogPanelCloseArgs e);
}
