/*
 * Serializable tracking options. Defaults are object switching after 4 seconds but disabled, only
 * one scenario, and an empty class filter set. TrackingParameters and Scenario stay null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Telvonex.RadarTracker.Radar.Analytics;

namespace Telvonex.RadarTracker.Tracking
{
  [Serializable]
  public class TrackingSettings
  {
    public double ObjectSwitchingDurationSeconds { get; set; } = 4;

    public bool IsObjectSwitchingEnabled { get; set; }

    public TrackingParameters TrackingParameters { get; set; }

    public bool UseScenario { get; set; }

    public bool OnlyOneScenario { get; set; } = true;

    public FilterArea Scenario { get; set; }

    public bool UseObjectClassFilters { get; set; } 

    public HashSet<ObjectClassFilter> ObjectClassFilterSet { get; set; } = new HashSet<ObjectClassFilter>();
  }
}
