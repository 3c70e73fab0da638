/*
 * Event data carrying one Guid, which only the constructor sets, so it stays fixed once created;
 * Serializable lets instances be serialized.
 */
using System;

namespace Telvonex.RadarTrackingTrayApp.ConfigurationUI
{
    [Serializable]
    public class GroupChangedEventArgs : EventArgs
    {
        public GroupChangedEventArgs(Guid controlGroupId)
        {
            ControlGroupId = controlGroupId;
        }

        public Guid ControlGroupId { get; private set; }
    }
}
