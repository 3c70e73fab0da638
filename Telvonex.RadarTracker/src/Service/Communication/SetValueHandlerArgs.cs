/*
 * Event arguments carrying a value id and its ServerValue; both are set once in the constructor
 * and are read-only from outside.
 */
using Telvonex.RadarTracker.Tracking;
using System;

namespace Telvonex.RadarTracker.Service.Communication
{
    public class SetValueHandlerArgs : EventArgs
    {
        public SetValueHandlerArgs(string id, ServerValue value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; private set; }

        public ServerValue Value { get; private set; }
    }
}
