/*
 * Named area with a type, subtype and point list. The parameterless constructor leaves Points
 * null, so AddPoint needs the other constructor or an assigned list first.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.RadarTracker.Radar.Analytics
{
    [Serializable]
    public class FilterArea
    {
        public FilterArea()
        {
        }

        public FilterArea(int id, string name, FilterAreaType type)
        {
            Id = id;
            Name = name;
            Type = type;
            Points = new List<Point>();
        }

        public int Id { get; set; }

        public string Name { get; set; }

        public FilterAreaType Type { get; set; }

        public FilterAreaSubType SubType { get; set; }

        public List<Point> Points { get; set; }

        public void AddPoint(float x, float y, int index = -1)
        {
            Points.Add(new Point(x, y, index));
        }

        public override string ToString()
        {
            // Falls back to the id when Name is null or empty, for example "Filter Area #7".
            return !string.IsNullOrEmpty(Name) ? Name : string.Format("Filter Area #{0}", Id);
        }
    }
}
