/*
 * Holds the analytics objects of one frame and its UTC creation time; Analytics starts null, and
 * the time stays DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.MetadataFormat.Analytics
{
    public class FrameData
    {
        /// <remarks/>
        public IList<FrameAnalyticsObject> Analytics { get; set; }

        /// <remarks/>
        public DateTime CreationTimeInUtc { get; set; } = DateTime.MinValue;
    }
}
