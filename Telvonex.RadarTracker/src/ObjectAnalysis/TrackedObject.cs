/*
 * Holds per-object analysis state and integer id lists. AnalyticsObject carries an object's
 * position, classification, include-zone ids and crossline scenarios. It also has a ghost flag
 * that records the time it was raised. IdList wraps a growable list of ids that can be checked for
 * identity and split into the ids absent from another list.
 */
using Telvonex.RadarTracker.MetadataFormat.Analytics;
using Telvonex.RadarTracker.Tracking;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.RadarTracker.ObjectAnalysis
{
    [Serializable]
    public class AnalyticsObject
    {
        private bool isGhostObject;

        /// <summary>
        /// Used for a freshly seen object: not excluded, with no zones and no crosslines. The empty
        /// lists are zero-length arrays, so calling Add through IList on them throws.
        /// </summary>
        public AnalyticsObject(int objectId, MapPoint location, ClassificationType type)
            : this(objectId, location.X, location.Y, false, type, Array.Empty<int>(), Array.Empty<Scenario>())
        {
        }

        /// <summary>
        /// JSON reads the crossline list from the property named IncludeCrosslineList, and x and y
        /// are combined into ObjectPos. This constructor starts TrackedMeter at 0, leaves the ghost
        /// flag false and leaves RemoveGhostTimer at its default.
        /// </summary>
        [JsonConstructor]
        public AnalyticsObject(int objectId, int x, int y, bool isExcluded, ClassificationType classificationType, IList<int> includeZoneIdList, [JsonProperty("IncludeCrosslineList")] IList<Scenario> crossLineEvents)
        {
            ObjectPos = new MapPoint(x, y);
            ObjectId = objectId;
            IsExcluded = isExcluded;
            IncludeZoneIdList = includeZoneIdList;
            IncludeCrosslineList = crossLineEvents;
            Type = classificationType;
            TrackedMeter = 0;
            IsGhost = false;
        }

        public int ObjectId { get; set; }
        public MapPoint ObjectPos { get; set; }
        public bool IsExcluded { get; set; }
        public IList<int> IncludeZoneIdList { get; }
        public IList<Scenario> IncludeCrosslineList { get; }

        public bool IsGhost
        {
            get => isGhostObject;
            // Assigning false is ignored, so the flag can only go from false to true. Every
            // assignment of true restarts RemoveGhostTimer, even when the object is already a
            // ghost.
            set
            {
                if (!value)
                {
                    return;
                }

                RemoveGhostTimer = DateTime.Now;
                isGhostObject = true;
            }
        }

        public ClassificationType Type { get; set; }
        public int TrackedMeter { get; set; }
        public DateTime RemoveGhostTimer { get; set; }

        /// <summary>
        /// Gets time between RemoveGhost is called and now.
        /// </summary>
        /// <returns> Time difference between now and RemoveGhostTimer.</returns>
        public TimeSpan GetTimeWithGhostTimerRemoved()
        {
            // RemoveGhostTimer is stamped on each assignment of true to IsGhost, so this measures
            // from the latest such assignment in local time.
            return DateTime.Now - RemoveGhostTimer;
        }
    }

    [Serializable]
    public class IdList
    {
        public IdList()
        {
            ObjectIdList = new List<int>();
        }

        public IdList(int id)
        {
            ObjectIdList = new List<int> { id };
        }

        public List<int> ObjectIdList { get; set; }

        /// <summary>
        /// Adds a new id to the list.
        /// </summary>
        /// <param name="id">Id for the new object.</param>
        public void Add(int id)
        {
            ObjectIdList.Add(id);
        }

        public void Add(IdList newIdList)
        {
            ObjectIdList.AddRange(newIdList.ObjectIdList);
        }

        /// <summary>
        /// Returns null when the lists are identical. Otherwise it returns a new list of this
        /// list's ids that are missing from newIdList, in order and with duplicates kept: {1,2,2,3}
        /// split by {2} gives {1,3}.
        /// </summary>
        public IdList Split(IdList newIdList)
        {
            var oldIdList = new IdList();

            if (IsIdentical(newIdList))
            {
                return null;
            }

            foreach (var id in ObjectIdList.Where(id => !newIdList.ObjectIdList.Contains(id)))
            {
                oldIdList.Add(id);
            }

            return oldIdList;
        }

        /// <summary>
        /// Checks if two lists are identical
        /// </summary>
        /// <param name="newIdList">New IdList</param>
        /// <returns>True if identical, otherwise false</returns>
        public bool IsIdentical(IdList newIdList)
        {
            // Both directions are counted, so duplicates cannot fool this check: {1,2} and {1,1}
            // give 2 matches one way but 1 the other.
            return ObjectIdList.Count == newIdList.ObjectIdList.Count && CompareLists(newIdList) == ObjectIdList.Count
                && newIdList.CompareLists(this) == ObjectIdList.Count;
        }

        //Compares to Lists, returns the number of equalies.
        public int CompareLists(IdList compareIdList)
        {
            // Counts every element of compareIdList that appears anywhere in this list, so
            // duplicates count each time: this {1,2} against {2,2,3} gives 2.
            return compareIdList.ObjectIdList.Count(id => ObjectIdList.Contains(id));
        }

        public override string ToString()
        {
            // Each id is prefixed with a space, so {4,7} becomes " 4 7", and an empty list gives
            // an empty string.
            return ObjectIdList.Aggregate(string.Empty, (current, id) => current + " " + id);
        }
    }
}
