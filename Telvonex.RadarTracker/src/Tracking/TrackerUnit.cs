/*
 * Describes one configured tracker unit: its device and ports, map placement and facing, mounting
 * height and mount tilt, PTZ data and tracking settings. The XML attributes give several members
 * short names in the configuration file.
 */
using System;
using System.Xml.Serialization;
using Telvonex.RadarTracker.Network;

#pragma warning disable 1591

namespace Telvonex.RadarTracker.Tracking
{
    [Serializable]
    public class TrackerUnit
    {
        /// <summary>
        /// This constructor takes no arguments, as XmlSerializer requires. It sets only a new Id
        /// and a CameraSpeed, and every other member keeps its default or what the XML supplies.
        /// </summary>
        public TrackerUnit()
        {
            Id = Guid.NewGuid();
            CameraSpeed = new CameraSpeed();
        }

        public TrackerUnit(Device device, string videoPort, string name, TrackerUnitType trackerUnitType)
        {
            Id = Guid.NewGuid();
            Device = device;
            VideoPort = videoPort;
            Name = name;
            TrackerUnitType = trackerUnitType;
            Enabled = true;
            IsConfigured = false;
            IsMaintenance = false;
            IsPtzSupported = false;
            IsHeightKnown = false;
            // A new unit starts at 4 m with IsHeightKnown false; TrackerService uses
            // HeightOverGround for tilt and slant distance regardless of that flag.
            HeightOverGround = 4;
            CameraSpeed = new CameraSpeed();
        }

        [XmlAttribute(AttributeName = "id")]
        public Guid Id { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public TrackerUnitType TrackerUnitType { get; set; }

        public bool Enabled { get; set; }

        [XmlElement("PtzSupport")]
        public bool IsPtzSupported { get; set; }

        [XmlElement("Configured")]
        public bool IsConfigured { get; set; }

        [XmlElement("Maintenance")]
        public bool IsMaintenance { get; set; }

        public MapPoint Location { get; set; }

        [XmlElement("GeoLocation")]
        public GeoLocation GeoLocation { get; set; }

        /// <summary>
        /// Direction in degrees is subtracted from the map bearing in TrackerService.CalculatePan
        /// and added back in TranslatePolarCoordinateToMap.
        /// </summary>
        public double Direction { get; set; }

        public bool IsHeightKnown { get; set; }

        public double HeightOverGround { get; set; }

        public double Pitch { get; set; }

        public double Roll { get; set; }

        public string VideoPort { get; set; }

        /// <summary>
        /// The default camera number for radar streams, used by GetRadarHttpUrl and, for Radar
        /// units, by GetAnalyticsUrl.
        /// </summary>
        public string RadarPort { get; set; } = "1";

        public PtzInfo PtzInfo { get; set; }

        public PtzCalibrationInfo PtzCalibrationInfo { get; set; }

        public TrackingSettings TrackingSettings { get; set; }

        public CameraSpeed CameraSpeed { get; set; }

        public UserAccount OperatorAccount { get; set; }

        public Device Device { get; set; }
    }
}
