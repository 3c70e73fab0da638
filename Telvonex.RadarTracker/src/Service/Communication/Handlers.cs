/*
 * Delegate signatures for group updates, group refreshes keyed by Guid, and value-set requests,
 * each receiving the sender.
 */
namespace Telvonex.RadarTracker.Service.Communication {
    using System;
    public delegate void GroupUpdateHandler(object sender, GroupUpdateEventArgs e);
    public delegate void RefreshGroupHandler(object sender, Guid guid);
    public delegate void SetValueHandler(object sender, SetValueHandlerArgs e);
}
