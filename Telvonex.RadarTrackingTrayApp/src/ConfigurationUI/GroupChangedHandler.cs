/*
 * Carries the Guid of a control group to event handlers; the id is set once in the constructor and
 * cannot be changed afterwards.
 */
using System;

namespace Telvonex.RadarTrackingTrayApp.ConfigurationUI
{
    [Serializable]
    public class GroupChangedArgs : EventArgs
    {
        public GroupChangedArgs(Guid controlGroupId)
        {
            ControlGroupId = controlGroupId;
        }

        public Guid ControlGroupId { get; private set; }
    }

    public delegate void GroupChangedHandler(object sender, GroupChangedArgs e);
}
