/*
 * Event arguments telling handlers whether an entity change needs a restart; when built without an
 * argument, they report that a restart is required.
 */
using System;

namespace Telvonex.RadarTrackingTrayApp.SidePanel
{
    public class EntityChangedEventArgs : EventArgs
    {
        public EntityChangedEventArgs(bool requireRestart = true)
        {
            RequireRestart = requireRestart;
        }

        public bool RequireRestart { get; private set; }
    }

    public delegate void EntityChangedHandler(object sender, EntityChangedEventArgs e);
}
