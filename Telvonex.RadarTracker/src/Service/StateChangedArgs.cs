/*
 * Status update for one control group. It is marked Serializable so it can be passed by value
 * across remoting, and its lists start empty rather than null, while ControlGroupStatus keeps its
 * default.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Service
{
    [Serializable]
    public class StateChangedArgs : EventArgs
    {
        public StateChangedArgs(Guid controlGroupId)
        {
            ControlGroupId = controlGroupId;
            DeviceStates = new List<DeviceState>();
            PropertyStates = new List<PropertyStateEventArgs>();
        }

        public Guid ControlGroupId { get; set; }

        public ControlGroupStatus ControlGroupStatus { get; set; }

        public List<DeviceState> DeviceStates { get; set; }

        public List<PropertyStateEventArgs> PropertyStates { get; set; }
    }
}
