/*
 * Holds what is known about one networked device (address, ports, identity, firmware, source
 * counts, resolutions and the EncUser/EncPass byte arrays) in a form that XmlSerializer can write
 * and read back, together with an exception type for capability errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Telvonex.RadarTracker.Video;

namespace Telvonex.RadarTracker.Network
{
    /// <summary>
    /// Only a parameterless constructor and a message constructor are provided, so no inner
    /// exception can be attached.
    /// </summary>
    [Serializable]
    public class CapabilityException : Exception
    {
        public CapabilityException()
        {
        }

        public CapabilityException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A basic device representation, containing all required information we have
    /// collected about a device.
    /// </summary>
    [Serializable]
    public class Device
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the object before it
        /// sets the properties.
        /// </summary>
        public Device()
        {
        }

        /// <summary>
        /// Only these six values are set; VapixVersion, FirmwareVersion, EncUser, EncPass, the
        /// source and view counts and VideoResolutionList stay at 0 or null until they are
        /// assigned.
        /// </summary>
        public Device(string host, string serialNumber,
                      string model, int httpPort, int httpsPort, SecurityFlags securityOptions)
        {
            Host = host;
            SerialNumber = serialNumber;
            Model = model;
            HttpPort = httpPort;
            HttpsPort = httpsPort;
            SecurityOptions = securityOptions;
        }

        /// <summary>
        /// Serialized as an XML attribute named "id" on the device element rather than as a child
        /// element.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public string SerialNumber { get; set; }
        public string Host { get; set; }
        public string Model { get; set; }
        public int VapixVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public int HttpPort { get; set; }
        public int HttpsPort { get; set; }

        /// <summary>
        /// XmlSerializer writes byte arrays as base64 text.
        /// </summary>
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Property is represented by a byte array when serialized from and to XML")]
        public byte[] EncUser { get; set; }
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "Property is represented by a byte array when serialized from and to XML")]
        public byte[] EncPass { get; set; }
        public int NumVideoSources { get; set; }
        public int NumAudioSources { get; set; }
        public int NumViews { get; set; }
        public SecurityFlags SecurityOptions { get; set; }

        /// <summary>
        /// Each list entry is written as a "Resolution" element inside the list element.
        /// </summary>
        [XmlArrayItem("Resolution")]
        public List<VideoResolution> VideoResolutionList { get; set; }
    }
}
