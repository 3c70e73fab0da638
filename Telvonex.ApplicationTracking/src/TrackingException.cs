/*
 * Marks exceptions thrown by the trackers, taking its message from the wrapped exception.
 */
using System;

namespace Telvonex.ApplicationTracking
{
    [Serializable]
    public class TrackingException : AggregateException
    {
        public TrackingException() { }
        public TrackingException(Exception inner) : base(inner.Message, inner) { }
    }
}
