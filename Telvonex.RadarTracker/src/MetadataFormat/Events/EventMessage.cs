/*
 * Holds one event from the metadata stream: a topic, its UTC creation time, and string maps for
 * source, key and data. The maps start empty rather than null, so callers can add to or read them
 * straight away.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.MetadataFormat.Events
{
    public class EventMessage
    {
        /// <remarks/>
        public IDictionary<string, string> Source { get; set; } = new Dictionary<string, string>();

        /// <remarks/>
        public IDictionary<string, string> Key { get; set; } = new Dictionary<string, string>();

        /// <remarks/>
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();

        /// <remarks/>
        public string Topic { get; set; }

        /// <remarks/>
        public DateTime CreationTimeInUtc { get; set; }
    }
}
