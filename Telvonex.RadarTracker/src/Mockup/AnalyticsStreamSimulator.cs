/*
 * Produces simulated video-analytics frames as text. Each GetNextFrame call adds, removes, steers
 * and moves a pool of objects, then serializes them through MetadataService. Every random event is
 * scaled by the time since the previous frame, held in lastFrameTime, so behaviour depends on how
 * often frames are requested. Positions use a -1..1 space with Y pointing up, while ObjectArea
 * uses 0..1 fractions with Y pointing down; CreateNewObject and IsOutsideBoundaries convert
 * between the two.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Telvonex.RadarTracker.Metadata;
using Telvonex.RadarTracker.Metadata.Analytics;

namespace Telvonex.RadarTracker.Mockup
{
    public class AnalyticsStreamSimulator
    {
        private readonly IMetadataService metadataService;
        private readonly Random rand = new Random();
        private readonly List<FrameObject> objectList;
        private readonly IList<ClassType> classTypeList
            = Enum.GetValues(typeof(ClassType)).OfType<ClassType>().Where(e => e != ClassType.Unknown && e != ClassType.Face).ToList();
        private DateTime lastFrameTime;
        private readonly int minNumObjects;
        private readonly int maxNumObjects;
        private readonly double maxVelocity;
        /// <summary>
        /// Ids start at 10 and grow by one per created object, so they are never reused within one
        /// simulator.
        /// </summary>
        private int nextObjectId = 10;

        public AnalyticsStreamSimulator(int minNumObjects, int maxNumObjects, double maxVelocity = 0.2)
        {
            this.metadataService = new MetadataService();
            objectList = new List<FrameObject>();
            ObjectArea = new RectangleF(0.0f, 0.0f, 1.0f, 1.0f);
            this.minNumObjects = minNumObjects;
            this.maxNumObjects = maxNumObjects;
            this.maxVelocity = maxVelocity;
        }

        public RectangleF ObjectArea { get; set; }

        public string GetNextFrame()
        {
            // On the first call the elapsed time is near zero, so random events almost never fire
            // and only the minimum object count is filled.
            if (lastFrameTime.Ticks == 0)
            {
                lastFrameTime = DateTime.UtcNow;
            }

            // At most one object is added per frame: always while below the minimum, otherwise at
            // a rate of 1 per second, for example a 30% chance after 0.3 s.
            if (objectList.Count < minNumObjects
                || (objectList.Count < maxNumObjects && DidHappen(1.0 / 1.0)))
            {
                objectList.Add(CreateNewObject());
            }

            // At most one random object is removed per frame, at a rate of 0.1 per second, and
            // only while the count is above the minimum.
            if (objectList.Count > minNumObjects && DidHappen(1.0 / 10.0))
            {
                objectList.RemoveAt(rand.Next(0, objectList.Count));
            }

            foreach (var frameObject in objectList)
            {
                if (DidHappen(1.0 / 4.0))
                {
                    // Adds a uniform kick in [-maxVelocity, maxVelocity) before clamping and
                    // rounding; for example, maxVelocity 0.2 and a draw of 0.9 add 0.16.
                    frameObject.VelocityX += (1.0 * rand.NextDouble() - 0.5) * 2 * maxVelocity;
                    frameObject.VelocityY += (1.0 * rand.NextDouble() - 0.5) * 2 * maxVelocity;
                    frameObject.VelocityX = RoundValue(Clamp(frameObject.VelocityX, -maxVelocity, maxVelocity));
                    frameObject.VelocityY = RoundValue(Clamp(frameObject.VelocityY, -maxVelocity, maxVelocity));
                }
            }

            TimeSpan timeElapsed = DateTime.UtcNow - lastFrameTime;
            foreach (var frameObject in objectList)
            {
                var cog = frameObject.Appearance.Shape.CenterOfGravity;
                // The new position is the old one plus velocity times elapsed seconds; for
                // example, X 0.1 at velocity 0.2 after 0.5 s gives 0.2.
                cog.X = RoundValue(cog.X + frameObject.VelocityX * timeElapsed.TotalSeconds);
                cog.Y = RoundValue(cog.Y + frameObject.VelocityY * timeElapsed.TotalSeconds);
            }

            // Remove objects that are outside of camera view.
            objectList.RemoveAll(obj => IsOutsideBoundaries(obj));

            MetadataStream metadataStream = new MetadataStream();
            metadataStream.VideoAnalytics = new VideoAnalytics();
            metadataStream.VideoAnalytics.Frame = new Frame();
            metadataStream.VideoAnalytics.Frame.UtcTime = DateTime.UtcNow;
            // The frame gets a copy of the list, so later additions and removals do not alter this
            // frame's list.
            metadataStream.VideoAnalytics.Frame.ObjectList = objectList.ToList();
            // The next elapsed time is measured from this frame's own timestamp.
            lastFrameTime = metadataStream.VideoAnalytics.Frame.UtcTime;

            using (var memoryStream = new MemoryStream())
            {
                metadataService.Write(memoryStream, metadataStream);
                memoryStream.Position = 0;
                return new StreamReader(memoryStream).ReadToEnd();
            }
        }

        /// <summary>
        /// Picks a random point in ObjectArea and maps it to -1..1 with Y flipped; for example,
        /// Left 0.2, Width 0.8 and a draw of 0.5 give X = 0.2. The starting velocity on each axis
        /// lies in [-maxVelocity/2, maxVelocity/2).
        /// </summary>
        private FrameObject CreateNewObject()
        {
            var localRand = new Random();
            FrameObject frameObject = new FrameObject() { CreationTime = DateTime.Now };
            frameObject.ObjectId = nextObjectId++;
            frameObject.Appearance = new Appearance();
            frameObject.Appearance.Shape = new Shape();
            frameObject.Appearance.Shape.CenterOfGravity = new CenterOfGravity();
            frameObject.Appearance.Shape.CenterOfGravity.X = ((ObjectArea.Left + ObjectArea.Width * localRand.NextDouble()) * 2) - 1;
            frameObject.Appearance.Shape.CenterOfGravity.Y = -((ObjectArea.Top + ObjectArea.Height * localRand.NextDouble()) * 2) + 1;
            frameObject.VelocityX = localRand.NextDouble() * maxVelocity - maxVelocity / 2;
            frameObject.VelocityY = localRand.NextDouble() * maxVelocity - maxVelocity / 2;
            frameObject.Appearance.Class = new Class();
            frameObject.Appearance.Class.ClassCandidate = new ClassCandidate();
            frameObject.Appearance.Class.ClassCandidate.Likelihood = (float)localRand.NextDouble();
            frameObject.Appearance.Class.ClassCandidate.ClassType = classTypeList[new Random().Next(classTypeList.Count())];
            return frameObject;
        }

        /// <summary>
        /// The chance for this frame is the rate times the seconds since lastFrameTime; for
        /// example, 0.1 per second after 2 s gives 0.2. Once that product reaches 1 or more, the
        /// event always fires.
        /// </summary>
        private bool DidHappen(double probablityPerSecond)
        {
            TimeSpan elapsedTime = DateTime.UtcNow - lastFrameTime;
            var draw = rand.NextDouble();
            var threshold = probablityPerSecond * elapsedTime.TotalSeconds;
            return draw <= threshold;
        }

        private bool IsOutsideBoundaries(FrameObject obj)
        {
            var cog = obj.Appearance.Shape.CenterOfGravity;
            // Inverts the CreateNewObject mapping; for example, (0.2, -0.2) becomes (0.6, 0.6).
            // Points exactly on the edge count as inside.
            PointF p = new PointF((float)(cog.X + 1) / 2, (float)(1 - cog.Y) / 2);
            return p.X < ObjectArea.Left || p.X > ObjectArea.Right
                || p.Y < ObjectArea.Top || p.Y > ObjectArea.Bottom;
        }

        private double Clamp(double value, double floor, double ceiling)
        {
            if (value < floor)
            {
                return floor;
            }

            if (value > ceiling)
            {
                return ceiling;
            }

            return value;
        }

        private double RoundValue(double value)
        {
            // Keeps five decimals; for example, 0.1234567 becomes 0.12346.
            return Math.Round(value, 5, MidpointRounding.AwayFromZero);
        }
    }
}
