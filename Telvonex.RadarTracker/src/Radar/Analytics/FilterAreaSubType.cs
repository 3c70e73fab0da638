/*
 * Marks a filter area as a single or double cross line, or None.
 */
namespace Telvonex.RadarTracker.Radar.Analytics
{    
    public enum FilterAreaSubType
    {
        /// <remarks/>
        SingleCrossline,
        /// <remarks/>
        DoubleCrossline,
        /// <remarks/>
        None
    }
}
