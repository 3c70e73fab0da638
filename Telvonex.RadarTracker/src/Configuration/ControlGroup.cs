using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Telvonex.RadarTracker.Tracking;

namespace Telvonex.RadarTracker.Configuration
{
    /// <summary>
    /// The control group settings.
    /// </summary>
    public class ControlGroup
    {
        /// <summary>
        /// Used by XmlSerializer. The lists stay null unless the XML supplies them, while Priority
        /// still becomes 1.
        /// </summary>
        public ControlGroup()
        {
        }

        public ControlGroup(string name)
        {
            // Every control group built by name gets a new Guid, so two groups with the same name
            // stay distinct.
            Id = Guid.NewGuid();
            Name = name;
            Priority = 1;
            // New groups use the radar's native map and track without waiting for an alarm.
            IsNativeMap = true;
            OnlyTrackOnAlarm = false;
            CameraList = new List<TrackerUnit>();
            RadarList = new List<TrackerUnit>();
        }

        /// <summary>
        /// The unique ID of the control group.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public Guid Id { get; set; }

        /// <summary>
        /// The display name of the control group.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// If true the control group will use the native map from the radar.
        /// </summary>
        public bool IsNativeMap { get; set; }

        /// <summary>
        /// The optional custom map.
        /// </summary>
        public Map Map { get; set; }

        /// <summary>
        /// If true the schedule determines when the control group is active.
        /// </summary>
        public bool UseSchedule { get; set; }

        /// <summary>
        /// If true the control group will be activated outside the defined schedule.
        /// </summary>
        public bool InverseSchedule { get; set; }

        /// <summary>
        /// The schedule that determines when the control group is active.
        /// </summary>
        public Schedule Schedule { get; set; }

        /// <summary>
        /// List of available cameras.
        /// </summary>
        [XmlArrayItem("Camera")]
        public List<TrackerUnit> CameraList { get; set; }

        /// <summary>
        /// List of available radars.
        /// </summary>
        [XmlArrayItem("Radar")]
        public List<TrackerUnit> RadarList { get; set; }

        /// <summary>
        /// Only track objects if external alarm/event is triggered
        /// </summary>
        public bool OnlyTrackOnAlarm { get; set; }

        /// <summary>
        /// Priority for this control group. Higher priority control groups will overshadow other control groups if they enclose objects
        /// </summary>
        public int Priority { get; set; } = 1;
    }
}
