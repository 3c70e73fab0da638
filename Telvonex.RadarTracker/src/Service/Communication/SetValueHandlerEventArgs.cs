/*
 * Payload of a client's set-value request. It holds an id and a Target value, both fixed in the
 * constructor and passed on as the OnSetValue event args.
 */
namespace Telvonex.RadarTracker.Service.Communication
{
    using System;

    public class SetValueHandlerEventArgs : EventArgs
    {
        public SetValueHandlerEventArgs(string id, Target value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; private set; }

        public Target Value { get; private set; }
    }
}
