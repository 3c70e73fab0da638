/*
 * Holds the id, value and type of one property's state; being serializable, instances can be
 * passed by value across remoting.
 */
using System;

namespace Telvonex.RadarTracker.Service
{
    [Serializable]
    public class PropertyState
    {
        public PropertyState(string id, Object value, PropertyStateType type)
        {
            Id = id;
            Value = value;
            Type = type;
        }

        public String Id { get; set; }
        public Object Value { get; set; }
        public PropertyStateType Type { get; set; }
    }
}
