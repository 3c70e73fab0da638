/*
 * Parses a raw metadata XML string through a reader into a MetadataStream and maps its analytics
 * frame, event and PTZ parts into a MetadataEventFormat. TryGetMetadataEventFormat is the only
 * public entry; it hands the parsed stream to ConvertToMetadataEventFormat, which runs one
 * converter per part and picks a message type. Absent frames and events produce empty objects,
 * while absent PTZ data produces null. Deeper parts are often dereferenced directly, so a gap
 * there surfaces as an exception that the entry point turns into false. Event payloads are
 * deserialized a second time from the embedded Message element into SimpleEvent. All helpers are
 * static; the reader is the only instance state.
 */
using System;

namespace Telvonex.RadarTracker.MetadataFormat
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    using Telvonex.RadarTracker.Metadata;
    using Telvonex.RadarTracker.Metadata.Analytics;
    using Telvonex.RadarTracker.Metadata.Events;
    using Telvonex.RadarTracker.Metadata.Ptz;
    using Telvonex.RadarTracker.MetadataFormat.Analytics;
    using Telvonex.RadarTracker.MetadataFormat.Events;
    using Telvonex.RadarTracker.MetadataFormat.Ptz;
    using Vector1D = Telvonex.RadarTracker.MetadataFormat.Ptz.Vector1D;
    using Vector2D = Telvonex.RadarTracker.MetadataFormat.Ptz.Vector2D;
    using Telvonex.RadarTracker;

    /// <summary>
    /// Implementation of the <see cref="IMetadataService"/> interface that generates a new format of metadata based on a metadata message.
    /// </summary>
    public class MetadataService: IMetadataService
    {
        /// <summary>
        /// One reader per service instance, reused by every call to TryGetMetadataEventFormat.
        /// </summary>
        private readonly IMetadataReader metadataReader = new MetadataReader();

        /// <summary>
        /// Returns false for null or empty input, when the reader yields no stream, or when the
        /// message cannot be read or converted.
        /// </summary>
        public bool TryGetMetadataEventFormat(string metadataMessage, out MetadataEventFormat metadataEventFormat)
        {
            // Assigned first so the out value is defined on every return, including the early
            // false for empty input.
            metadataEventFormat = null;

            if (string.IsNullOrEmpty(metadataMessage))
            {
                return false;
            }

            try
            {
                // The reader consumes a TextReader, so the string is wrapped, and the wrapper is
                // disposed even when parsing or conversion throws.
                using (TextReader textReader = new StringReader(metadataMessage))
                {
                    metadataEventFormat = ConvertToMetadataEventFormat(this.metadataReader.Read(textReader));
                    // Null here only comes from the reader yielding no stream, since
                    // ConvertToMetadataEventFormat otherwise always builds an object.
                    return metadataEventFormat != null;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is NullReferenceException)
            {
                // The reader throws InvalidOperationException for a malformed message; the
                // conversion throws NullReferenceException for a part it needs that is missing.
                metadataEventFormat = null;
                return false;
            }
        }

        

        /// <summary>
        /// Returns null for a null stream; otherwise the message type and all three parts are
        /// filled independently, so frame conversion is attempted even for an event message.
        /// </summary>
        private static MetadataEventFormat ConvertToMetadataEventFormat(MetadataStream metadataStream)
        {
            if (metadataStream == null)
            {
                return null;
            }

            // All three converters run for every stream whatever MessageType says: no frame gives
            // an empty FrameData, no event an empty EventMessage, and no PTZ part null.
            return new MetadataEventFormat
                       {
                           MessageType = GetMetadataMessageType(metadataStream),
                           Frame = GetFrameDataFromFrame(metadataStream.VideoAnalytics?.Frame),
                           EventMessage = GetEventMessageFromEvent(metadataStream.Event),
                           PtzMessage = GetPtzMessageFromPtzStream(metadataStream.Ptz)
                       };
        }

        /// <summary>
        /// Precedence: a frame wins, then an event with a non-empty topic, and anything else counts
        /// as PTZ, including a stream with none of the parts. Example: a stream with only PTZ
        /// status has no frame and no topic, so it gets PtzMessage; one with both a frame and an
        /// event gets AnalyticsMessage.
        /// </summary>
        private static MetadataMessageType GetMetadataMessageType(MetadataStream metadataStream)
        {
            if(metadataStream?.VideoAnalytics?.Frame != null)
            { 
                return MetadataMessageType.AnalyticsMessage;
            }

            if(string.IsNullOrEmpty(metadataStream?.Event?.NotificationMessage?.Topic))
            { 
                return MetadataMessageType.PtzMessage;
            }

            return MetadataMessageType.EventMessage;
        }

        /// <summary>
        /// Returns null when the stream has no PTZ part; otherwise each field degrades on its own
        /// when PtzStatus, Position or MoveStatus is missing.
        /// </summary>
        private static PtzMessage GetPtzMessageFromPtzStream(PtzStream ptzStream)
        {
            if (ptzStream == null)
            {
                return null;
            }

            // The casts convert the move status by underlying enum value and keep null as null;
            // UtcTime falls back to the current time only when PtzStatus itself is absent.
            return new PtzMessage
                       {
                           PanTiltPosition = GetPtzStatusVector2D(ptzStream.PtzStatus?.Position),
                           PanTiltStatus = (MetadataFormat.Ptz.MoveStatus?)ptzStream.PtzStatus?.MoveStatus?.PanTilt,
                           ZoomPosition = GetPtzStatusVector1D(ptzStream.PtzStatus?.Position),
                           ZoomStatus = (MetadataFormat.Ptz.MoveStatus?)ptzStream.PtzStatus?.MoveStatus?.Zoom,
                           UtcTime = ptzStream.PtzStatus?.UtcTime ?? DateTime.UtcNow
                       };

        }


        /// <summary>
        /// A missing position or zoom yields a vector flagged HasValueFromDevice = false with X
        /// left at 0, so consumers can tell absence apart from a real zero.
        /// </summary>
        private static Vector1D GetPtzStatusVector1D(Metadata.Ptz.Position position)
        {
            if (position?.Zoom == null)
            {
                return new Vector1D {HasValueFromDevice = false};
            }

            return new Vector1D { X = position.Zoom.X, Space = position.Zoom?.Space };

        }

        /// <summary>
        /// Same pattern for pan/tilt: X, Y and Space are copied, or a flagged empty vector is
        /// returned.
        /// </summary>
        private static Vector2D GetPtzStatusVector2D(Metadata.Ptz.Position position)
        {
            if (position?.PanTilt == null)
            {
                return new Vector2D {HasValueFromDevice = false};
            }

            return new Vector2D { X = position.PanTilt.X, Y = position.PanTilt.Y, Space = position.PanTilt.Space };
        }

        /// <summary>
        /// With no event this returns an empty EventMessage; otherwise the Message element is
        /// deserialized again into SimpleEvent, and each of its Data, Source and Key lists becomes
        /// a name-to-value dictionary.
        /// </summary>
        private static EventMessage GetEventMessageFromEvent(Metadata.Events.Event eventMessage)
        {
            if (eventMessage == null)
            {
                return new EventMessage();
            }

            // A missing NotificationMessage or Message element throws NullReferenceException in
            // here, which the entry point reports as false.
            var simpleEvent = GetSimpleEvent(eventMessage.NotificationMessage);
            // Item names must be unique within each list, because ToDictionary throws
            // ArgumentException on a duplicate key.
            return new EventMessage
                       {
                           CreationTimeInUtc = simpleEvent.Timestamp,
                           Topic = eventMessage.NotificationMessage.Topic,
                           Data = simpleEvent.Data.Items.Count != 0
                                      ? simpleEvent.Data.Items.ToDictionary(item => item.Name, item => item.Value)
                                      : new Dictionary<string, string>(),
                           Source = simpleEvent.Source.Items.Count != 0 ? simpleEvent.Source.Items.ToDictionary(item => item.Name, item => item.Value): new Dictionary<string, string>(),
                           Key = simpleEvent.Key.Items.Count != 0 ? simpleEvent.Key.Items.ToDictionary(item => item.Name, item => item.Value): new Dictionary<string, string>()
                       };

        }

        /// <summary>
        /// With no frame, Analytics is an empty array and CreationTimeInUtc keeps its default
        /// value.
        /// </summary>
        private static FrameData GetFrameDataFromFrame(Metadata.Analytics.Frame frame)
        {
            var frameData = new FrameData();
            
            if (frame == null)
            {
                frameData.Analytics = Array.Empty<FrameAnalyticsObject>();
                return frameData;
            }

            // ConvertAll keeps list positions, so null objects come through as nulls and are
            // dropped afterwards; e.g. [a, null, b] gives two analytics objects.
            frameData.Analytics = frame.ObjectList.ConvertAll(ConvertFrameObjectToAnalyticsObject).Where(f=> f != null).ToList();
            frameData.CreationTimeInUtc = frame.UtcTime;
            return frameData;

        }

        /// <summary>
        /// Returns null for a null object, which the frame converter filters out. Shape and radar
        /// info are read without null checks, so an object missing Appearance, its shape parts or
        /// its radar extension fails the whole message, while location and class tolerate gaps.
        /// </summary>
        private static FrameAnalyticsObject ConvertFrameObjectToAnalyticsObject(FrameObject frameObject)
        {
            if (frameObject == null)
            {
                return null;
            }

            var classCandidate = GetCorrectClassCandidate(frameObject);

            return new FrameAnalyticsObject
                       {
                           ObjectId = frameObject.ObjectId,
                           ClassificationType = ConvertFromClassType(classCandidate.ClassType),
                           ClassificationLikelyHood = classCandidate.Likelihood,
                           Shape = GetShapeFromFrame(frameObject),
                           Location = GetLocationFromFrame(frameObject),
                           RadarObjectInfo = GetRadarObjectFromFrame(frameObject)
                       };
        }

        /// <summary>
        /// Every link from Appearance through AppearanceExtension down to PolarCoordinate, Size and
        /// Velocity must be present; values are copied without unit conversion.
        /// </summary>
        private static MetadataFormat.Analytics.RadarObjectInfo GetRadarObjectFromFrame(FrameObject frameObject)
        {
            var radarObject = frameObject.Appearance.AppearanceExtension.RadarObjectInfo;

            return new MetadataFormat.Analytics.RadarObjectInfo
                       {
                           PolarCoordinate =
                               new Coordinate {Angle = radarObject.PolarCoordinate.Angle, Range = radarObject.PolarCoordinate.Range},
                           SizeInMeters = radarObject.Size.Value,
                           Velocity = new MetadataFormat.Analytics.Velocity {Angle = radarObject.Velocity.Angle, MeterPerSecond = radarObject.Velocity.Speed}
                       };
        }

        private static Location GetLocationFromFrame(FrameObject frameObject)
        {
            // The extension's GeoLocation takes precedence; the appearance-level one is used only
            // when the extension or its location is absent.
            var geoLocation = frameObject.Appearance?.AppearanceExtension?.GeoLocation ?? frameObject.Appearance?.GeoLocation;

            if (geoLocation == null)
            {
                // No location anywhere gives a default-constructed Location rather than null.
                return new Location();
            }

            return new Location
                       {
                           Elevation = geoLocation.Elevation,
                           Latitude = geoLocation.Latitude,
                           Longitude = geoLocation.Longitude
                       };

        }

        /// <summary>
        /// Shape, its Polygon and PointList, BoundingBox and CenterOfGravity must all be present;
        /// each value is copied field by field.
        /// </summary>
        private static MetadataFormat.Analytics.Shape GetShapeFromFrame(FrameObject frameObject)
        {
            var shape = frameObject.Appearance.Shape;
            var listOfPoints = shape.Polygon.PointList.Select(
                                                        p => new MetadataFormat.Analytics.AnalyticsPoint
                                                                 {
                                                                            X = p.X,
                                                                            Y = p.Y
                                                                 }).ToList();

            return new MetadataFormat.Analytics.Shape
                       {
                           BoundingBox =
                               new MetadataFormat.Analytics.BoundingBox
                                   {
                                       Left = shape.BoundingBox.Left,
                                       Top = shape.BoundingBox.Top,
                                       Right = shape.BoundingBox.Right,
                                       Bottom = shape.BoundingBox.Bottom
                                   },
                           CenterOfGravity = new MetadataFormat.Analytics.AnalyticsPoint { X = shape.CenterOfGravity.X, Y = shape.CenterOfGravity.Y },
                           Polygon = listOfPoints
                       };

        }

        /// <summary>
        /// Prefers the ClassCandidate element, otherwise builds one from the legacy Type element;
        /// with neither it returns Unknown with likelihood 0, which ConvertFromClassType maps to
        /// Other. Appearance itself must be non-null for the first check.
        /// </summary>
        private static ClassCandidate GetCorrectClassCandidate(FrameObject frameObject)
        {
            if (frameObject.Appearance.Class?.ClassCandidate != null)
            {
                return frameObject.Appearance.Class.ClassCandidate;
            }

            return new ClassCandidate 
                       {
                           ClassType = frameObject.Appearance?.Class?.ClassType?.ClassType ?? ClassType.Unknown,
                           Likelihood = frameObject.Appearance?.Class?.ClassType?.Likelihood ?? 0.0F
                       };
        }

        /// <summary>
        /// Vehicle and Vehical both map to Vehicle; Other, Unknown and any unlisted value fall to
        /// Other.
        /// </summary>
        private static ClassificationType ConvertFromClassType(ClassType classType)
        {
            switch (classType)
            {
                case ClassType.Animal:
                    return ClassificationType.Animal;
                case ClassType.Synthetic:
                    return ClassificationType.Synthetic;
                case ClassType.Human:
                    return ClassificationType.Human;
                case ClassType.Vehicle:
                case ClassType.Vehical:
                    return ClassificationType.Vehicle;
                case ClassType.Other:
                default:
                    return ClassificationType.Other;
            }
        }

        /// <summary>
        /// A new serializer is built per call; a Message element whose name or namespace does not
        /// match SimpleEvent's root makes Deserialize throw InvalidOperationException, which the
        /// entry point turns into false.
        /// </summary>
        private static SimpleEvent GetSimpleEvent(NotificationMessage notificationMessage)
        {
            var serializer = new XmlSerializer(typeof(SimpleEvent));

            using (var reader = notificationMessage.Message.CreateReader())
            {
                return (SimpleEvent)serializer.Deserialize(reader);
            }
        }
    }
}
