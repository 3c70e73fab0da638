/*
 * Lists the kinds of radar filter area, from include and exclude zones to cross lines, alarm and
 * masking zones.
 */
namespace Telvonex.RadarTracker.Radar.Analytics
{
    public enum FilterAreaType
    {
        /// <remarks/>
        Include,
        /// <remarks/>
        Exclude,
        /// <remarks/>
        Crossline,
        AlarmZone,
        MaskingZone
    }
}
